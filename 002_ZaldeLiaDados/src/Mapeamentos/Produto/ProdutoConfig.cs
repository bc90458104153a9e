/*
 * Maps produtos to the produto table with codes unique per company, a soft-delete filter, and
 * links to grupo, divisao, company and audit users.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

/// <summary>
/// The entity type is fully qualified because, inside this namespace, a bare Produto resolves to
/// the ZaldeLia.Dados.Mapeamentos.Produto namespace.
/// </summary>
public class ProdutoConfig : IEntityTypeConfiguration<Entidades.Produto.Produto>
{
    public void Configure(EntityTypeBuilder<Entidades.Produto.Produto> e)
    {
        e.ToTable("produto");

        // Each code is unique within a company. Companies 1 and 2 may share a SKU, but two
        // products of company 1 may not, even if one of them is soft-deleted.
        e.HasIndex(p => new { p.IdEmpresa, p.CodigoTerceiro })
            .IsUnique()
            .HasDatabaseName("ux_produto_empresa_codigo");

        e.HasIndex(p => new { p.IdEmpresa, p.Sku })
            .IsUnique()
            .HasDatabaseName("ux_produto_empresa_sku");

        e.HasIndex(p => new { p.IdEmpresa, p.CodigoBarras })
            .IsUnique()
            .HasDatabaseName("ux_produto_empresa_codigo_barras");

        e.HasQueryFilter(p => !p.Excluido);

        e.HasOne(p => p.Grupo)
            .WithMany()
            .HasForeignKey(p => p.IdGrupo);

        // Deleting a divisao keeps its produtos and clears their IdDivisao.
        e.HasOne(p => p.Divisao)
            .WithMany()
            .HasForeignKey(p => p.IdDivisao)
            .OnDelete(DeleteBehavior.SetNull);

        e.HasOne(p => p.Empresa)
            .WithMany()
            .HasForeignKey(p => p.IdEmpresa);

        e.HasOne(p => p.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(p => p.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(p => p.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(p => p.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
