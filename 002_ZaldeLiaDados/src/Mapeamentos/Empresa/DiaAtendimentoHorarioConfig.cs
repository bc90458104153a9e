/*
 * Maps each time slot of a service day to the table dia_atendimento_horario, in the same way as
 * the calendar slot mapping: required time-typed bounds, an Ordem position, and cascade delete
 * from the parent day.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa;

public class DiaAtendimentoHorarioConfig : IEntityTypeConfiguration<DiaAtendimentoHorario>
{
    public void Configure(EntityTypeBuilder<DiaAtendimentoHorario> e)
    {
        e.ToTable("dia_atendimento_horario");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdDiaAtendimento).IsRequired();
        e.Property(x => x.HoraInicio).IsRequired().HasColumnType("time");
        e.Property(x => x.HoraFim).IsRequired().HasColumnType("time");
        e.Property(x => x.Ordem).IsRequired();

        e.HasOne(x => x.DiaAtendimento)
            .WithMany(x => x.Horarios)
            .HasForeignKey(x => x.IdDiaAtendimento)
            .OnDelete(DeleteBehavior.Cascade);

        // Ordem must be unique within one service day.
        e.HasIndex(x => new { x.IdDiaAtendimento, x.Ordem }).IsUnique();
    }
}
