/*
 * Maps MonitoramentoLocal to the PostgreSQL table monitoramento_local for Entity Framework Core,
 * with one row per InstallId next to the Id primary key. The model builder calls Configure once
 * while it builds the model. Configure sets the constraint and index names, the column lengths,
 * the jsonb and timestamptz types, and the defaults the database fills on insert.
 */
using ZaldeLia.Entidades.Infra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Infra
{
    public class MonitoramentoLocalConfig : IEntityTypeConfiguration<MonitoramentoLocal>
    {
        public void Configure(EntityTypeBuilder<MonitoramentoLocal> e)
        {
            e.ToTable("monitoramento_local");

            e.HasKey(x => x.Id);

            // InstallId becomes a named unique constraint beside Id, so the database rejects a
            // second row with the same InstallId.
            e.HasAlternateKey(x => x.InstallId)
             .HasName("ak_monitoramento_local_installid");

            e.HasIndex(x => x.EmpresaId)
             .HasDatabaseName("ix_monitoramento_local_empresaid");

            e.HasIndex(x => x.UltimoHeartbeat)
             .HasDatabaseName("ix_monitoramento_local_heartbeat");

            e.Property(x => x.Hostname).HasMaxLength(200).IsRequired();
            e.Property(x => x.IpMaquina).HasMaxLength(100);
            e.Property(x => x.VersaoAtual).HasMaxLength(50).IsRequired();
            e.Property(x => x.Status).HasMaxLength(30).IsRequired();

            e.Property(x => x.Tags).HasColumnType("jsonb");

            e.Property(x => x.AtualizadoRecente).HasDefaultValue(false);
            e.Property(x => x.EmManutencao).HasDefaultValue(false);

            // now() fills these three timestamps only when the entity leaves them unset and EF
            // omits the column from the INSERT. RolloutNotBefore has no default.
            e.Property(x => x.UltimoHeartbeat).HasColumnType("timestamp with time zone").HasDefaultValueSql("now()");
            e.Property(x => x.CriadoEm).HasColumnType("timestamp with time zone").HasDefaultValueSql("now()");
            e.Property(x => x.AtualizadoEm).HasColumnType("timestamp with time zone").HasDefaultValueSql("now()");
            e.Property(x => x.RolloutNotBefore).HasColumnType("timestamp with time zone");

            // Deleting a monitoring row keeps its logs and sets their MonitoramentoLocalId to
            // null, so that column must stay nullable.
            e.HasMany(x => x.Logs)
             .WithOne(x => x.Monitoramento)
             .HasForeignKey(x => x.MonitoramentoLocalId)
             .OnDelete(DeleteBehavior.SetNull);
        }
    }
}
