/*
 * Maps a company's service day to the table dia_atendimento, one row per company and weekday, with
 * hours and a note. Each row belongs to the company and is deleted with it, and it records the
 * users who created it and last changed it.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa;

public class DiaAtendimentoConfig : IEntityTypeConfiguration<DiaAtendimento>
{
    public void Configure(EntityTypeBuilder<DiaAtendimento> e)
    {
        e.ToTable("dia_atendimento");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdEmpresa).IsRequired();
        e.Property(x => x.DiaSemana).IsRequired();
        // The database default for Abre is true.
        e.Property(x => x.Abre).IsRequired().HasDefaultValue(true);
        e.Property(x => x.HoraInicio).HasColumnType("time");
        e.Property(x => x.HoraFim).HasColumnType("time");
        e.Property(x => x.Observacao).HasColumnType("text");
        e.Property(x => x.DataCriacao).IsRequired();
        e.Property(x => x.DataAlteracao);
        e.Property(x => x.IdUsuarioCriacao).IsRequired();
        e.Property(x => x.IdUsuarioAlteracao);

        e.HasOne(x => x.Empresa)
            .WithMany(emp => emp.DiasAtendimento)
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict means a user who is referenced as creator or last editor here can't be deleted
        // while this row exists.
        e.HasOne(x => x.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);

        // A company can have at most one row per weekday.
        e.HasIndex(x => new { x.IdEmpresa, x.DiaSemana }).IsUnique();
    }
}
