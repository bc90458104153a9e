/*
 * Maps grupo_extra_produto, the link from a grupo_extra to individual produtos, unique per
 * company, extra and product.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoExtraProdutoConfig : IEntityTypeConfiguration<GrupoExtraProduto>
{
    public void Configure(EntityTypeBuilder<GrupoExtraProduto> e)
    {
        e.ToTable("grupo_extra_produto");

        e.HasKey(x => x.Id);

        e.HasIndex(x => x.IdEmpresa);
        // Unlike the grupo and tamanho links, company is part of this key, so one extra and
        // product pair may repeat under different IdEmpresa values.
        e.HasIndex(x => new { x.IdEmpresa, x.IdGrupoExtra, x.IdProduto }).IsUnique();

        e.HasOne(x => x.Empresa)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);

        // Deleting a grupo_extra clears its product links, while deleting a linked produto is
        // refused.
        e.HasOne(x => x.GrupoExtra)
            .WithMany(ge => ge.GrupoExtraProdutos)
            .HasForeignKey(x => x.IdGrupoExtra)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne(x => x.Produto)
            .WithMany(p => p.GrupoExtraProdutos)
            .HasForeignKey(x => x.IdProduto)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
