/*
 * Maps the contracting company to the table empresa_contratante, a row of feature flags and
 * settings with database defaults, together with the relationships that hang off the company. The
 * weekly schedule, tables, service days, calendar days and store customers are deleted with the
 * company. Clientes block its deletion, and deleting its cached address only clears the reference.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa;

public class EmpresaContratanteConfig : IEntityTypeConfiguration<EmpresaContratante>
{
    public void Configure(EntityTypeBuilder<EmpresaContratante> e)
    {
        e.ToTable("empresa_contratante");
        e.HasKey(x => x.Id);

        // Each flag below is required, and HasDefaultValue gives the database default for inserts
        // that leave the column to the database.
        e.Property(p => p.PermiteEnderecoPadrao)
            .IsRequired()
            .HasDefaultValue(true);

        e.Property(p => p.PermiteEnderecoManual)
            .IsRequired()
            .HasDefaultValue(false);

        // The Meta pixel name and id are limited to 150 and 30 characters.
        e.Property(p => p.MetaPixelNome).HasMaxLength(150);
        e.Property(p => p.MetaPixelId).HasMaxLength(30);

        e.Property(p => p.MetaPixelAtivo)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.MetaPixelProducao)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.PermiteLoginGoogle)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.ExigeLoginParaPedido)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.PermiteQuantidadePedido)
            .IsRequired()
            .HasDefaultValue(true);

        // These two flags have their column names set explicitly.
        e.Property(p => p.PermiteImagemProduto)
            .HasColumnName("permite_imagem_produto")
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.PermiteImagemCombo)
            .HasColumnName("permite_imagem_combo")
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.PermiteFiadoPdv)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.PedidoJsonSemContadorQuantidade)
            .IsRequired()
            .HasDefaultValue(false);

        e.Property(p => p.BloqueiaPedidosRepetidos)
            .IsRequired()
            .HasDefaultValue(false);

        // The default of 360 minutes is six hours.
        e.Property(p => p.TempoBloqueioPedidoRepetidoMinutos)
            .IsRequired()
            .HasDefaultValue(360);

        e.Property(p => p.BloqueiaEnderecosPedido)
            .IsRequired()
            .HasDefaultValue(false);

        // This is one-to-one, with AtendimentoSemanal holding the foreign key IdEmpresa, so a
        // company has at most one weekly schedule.
        e.HasOne(x => x.AtendimentoSemanal)
            .WithOne(a => a.Empresa)
            .HasForeignKey<AtendimentoSemanal>(a => a.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // SetNull means deleting the cached address clears EnderecoCacheId instead of deleting the
        // company.
        e.HasOne(x => x.EnderecoCache)
            .WithMany()
            .HasForeignKey(x => x.EnderecoCacheId)
            .OnDelete(DeleteBehavior.SetNull);

        e.HasOne(x => x.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasMany(x => x.Mesas)
            .WithOne(m => m.Empresa)
            .HasForeignKey(m => m.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // This repeats the relationship that is also configured from the DiaAtendimento side; both
        // name the same navigations and key, so they describe one relationship.
        e.HasMany(x => x.DiasAtendimento)
            .WithOne(d => d.Empresa)
            .HasForeignKey(d => d.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasMany(x => x.CalendarioDiasSemana)
            .WithOne(c => c.Empresa)
            .HasForeignKey(c => c.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasMany(x => x.ClientesLoja)
            .WithOne(c => c.Empresa)
            .HasForeignKey(c => c.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict means a company that still has clients can't be deleted.
        e.HasMany(x => x.Clientes)
            .WithOne(c => c.Empresa)
            .HasForeignKey(c => c.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
