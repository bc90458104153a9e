/*
 * Maps release entries to versaoprod: a name, channel and version string pointing at a zip package
 * URL, with an active flag and timestamps, some of them defaulted by the database.
 */
using ZaldeLia.Entidades.Infra;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Infra;

public class VersaoProdConfig : IEntityTypeConfiguration<VersaoProd>
{
    public void Configure(EntityTypeBuilder<VersaoProd> e)
    {
        e.ToTable("versaoprod");

        e.HasKey(x => x.Id);

        e.Property(x => x.Nome)
            .HasMaxLength(100)
            .IsRequired();

        e.Property(x => x.Canal)
            .HasMaxLength(50)
            .IsRequired();

        e.Property(x => x.Versao)
            .HasMaxLength(50)
            .IsRequired();

        e.Property(x => x.UrlPacoteZip)
            .HasMaxLength(1000)
            .IsRequired();

        // now() supplies the creation time when the insert leaves it out; DataAlteracao has no
        // default and stays null until set.
        e.Property(x => x.DataCriacao)
            .HasColumnType("timestamp with time zone")
            .HasDefaultValueSql("now()");

        e.Property(x => x.DataAlteracao)
            .HasColumnType("timestamp with time zone");

        e.Property(x => x.Observacao)
            .HasMaxLength(1000);

        e.Property(x => x.Ativo)
            .HasDefaultValue(true);

        // The triple is unique, so version 1.2.0 of one name may exist on two channels but only
        // once per channel.
        e.HasIndex(x => new { x.Nome, x.Canal, x.Versao })
            .IsUnique()
            .HasDatabaseName("ux_versaoprod_nome_canal_versao");
    }
}
