/*
 * Maps each time slot of a weekly calendar day to the table calendario_dia_semana_horario, with
 * time-typed start and end columns, and ties every slot to its parent day so that deleting the day
 * also deletes its slots.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa;

public class CalendarioDiaSemanaHorarioConfig : IEntityTypeConfiguration<CalendarioDiaSemanaHorario>
{
    public void Configure(EntityTypeBuilder<CalendarioDiaSemanaHorario> e)
    {
        e.ToTable("calendario_dia_semana_horario");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdCalendarioDiaSemana).IsRequired();
        e.Property(x => x.HoraInicio).IsRequired().HasColumnType("time");
        e.Property(x => x.HoraFim).IsRequired().HasColumnType("time");
        e.Property(x => x.Ordem).IsRequired();

        e.HasOne(x => x.CalendarioDiaSemana)
            .WithMany(x => x.Horarios)
            .HasForeignKey(x => x.IdCalendarioDiaSemana)
            .OnDelete(DeleteBehavior.Cascade);

        // Two slots of the same calendar day can't share an Ordem value.
        e.HasIndex(x => new { x.IdCalendarioDiaSemana, x.Ordem }).IsUnique();
    }
}
