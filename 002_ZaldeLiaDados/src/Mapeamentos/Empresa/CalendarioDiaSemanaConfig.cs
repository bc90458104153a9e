/*
 * Maps CalendarioDiaSemana to calendario_dia_semana, with one row per company and specific date.
 * Each row holds the Abre flag, optional start and end times, a reason, origin and system-key
 * text, and audit fields that point to the users who created and last changed it.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa
{
    public class CalendarioDiaSemanaConfig : IEntityTypeConfiguration<CalendarioDiaSemana>
    {
        public void Configure(EntityTypeBuilder<CalendarioDiaSemana> e)
        {
            e.ToTable("calendario_dia_semana");

            e.HasKey(x => x.Id);

            e.Property(x => x.IdEmpresa)
                .IsRequired();

            // The date column type keeps only the day, which matches the per-day uniqueness
            // enforced by the composite index below.
            e.Property(x => x.DataEspecifica)
                .HasColumnType("date")
                .IsRequired();

            e.Property(x => x.Abre)
                .IsRequired();

            // HoraInicio and HoraFim have no IsRequired call, so whether they accept null follows
            // their property types.
            e.Property(x => x.HoraInicio)
                .HasColumnType("time");

            e.Property(x => x.HoraFim)
                .HasColumnType("time");

            e.Property(x => x.Motivo)
                .HasColumnType("text");

            e.Property(x => x.Origem)
                .HasMaxLength(80);

            e.Property(x => x.ChaveSistema)
                .HasMaxLength(120);

            e.Property(x => x.DataCriacao)
                .IsRequired();

            e.Property(x => x.DataAlteracao);

            e.Property(x => x.IdUsuarioCriacao)
                .IsRequired();

            e.Property(x => x.IdUsuarioAlteracao);

            // Deleting an Empresa removes all its calendar rows.
            e.HasOne(x => x.Empresa)
                .WithMany(emp => emp.CalendarioDiasSemana)
                .HasForeignKey(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);

            // With Restrict, a user cannot be deleted while any calendar row still names them as
            // creator or last editor.
            e.HasOne(x => x.UsuarioCriacao)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioCriacao)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioAlteracao)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioAlteracao)
                .OnDelete(DeleteBehavior.Restrict);

            // Allows at most one row per company and date, so a second insert for the same
            // IdEmpresa and DataEspecifica fails with a unique violation.
            e.HasIndex(x => new { x.IdEmpresa, x.DataEspecifica })
                .IsUnique();

            // This separate index serves lookups by date across companies, because the composite
            // index is led by IdEmpresa.
            e.HasIndex(x => x.DataEspecifica);
        }
    }
}
