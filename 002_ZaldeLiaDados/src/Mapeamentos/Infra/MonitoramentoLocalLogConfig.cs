/*
 * Maps PostgreSQL rows for local monitoring logs, tied to an InstallId, with a jsonb details
 * column and a creation time stamped by the server. A log may point to a monitoring record, and
 * deleting that record keeps the log with its link cleared.
 */
using ZaldeLia.Entidades.Infra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Infra;

public class MonitoramentoLocalLogConfig : IEntityTypeConfiguration<MonitoramentoLocalLog>
{
    public void Configure(EntityTypeBuilder<MonitoramentoLocalLog> e)
    {
        e.ToTable("monitoramento_local_log");
        e.HasKey(x => x.Id);

        // InstallId ascending with CriadoEm descending lets the database read one install's newest
        // entries first without a separate sort.
        e.HasIndex(x => new { x.InstallId, x.CriadoEm })
         .HasDatabaseName("ix_monitoramento_local_log_install")
         .IsDescending(false, true); // CriadoEm desc

        e.Property(x => x.InstallId).HasColumnName("installid").IsRequired();
        e.Property(x => x.Nivel).HasColumnName("nivel").HasMaxLength(20).IsRequired();
        e.Property(x => x.Mensagem).HasColumnName("mensagem").HasMaxLength(2000).IsRequired();
        e.Property(x => x.Detalhes).HasColumnName("detalhes").HasColumnType("jsonb");
        // now() fills CriadoEm only when the insert leaves it out.
        e.Property(x => x.CriadoEm).HasColumnName("criadoem")
            .HasColumnType("timestamp with time zone")
            .HasDefaultValueSql("now()")
            .IsRequired();

        e.HasOne(x => x.Monitoramento)
            .WithMany(m => m.Logs)
            .HasForeignKey(x => x.MonitoramentoLocalId)
            .HasPrincipalKey(m => m.Id)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
