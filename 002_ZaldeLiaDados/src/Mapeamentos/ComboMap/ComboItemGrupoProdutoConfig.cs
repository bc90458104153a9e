/*
 * Maps the products allowed within a combo item group, exposed as ProdutosPermitidos. Deleting a
 * combo cascades from the combo to its items, then to their groups, then to these rows.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboItemGrupoProdutoConfig : IEntityTypeConfiguration<ComboItemGrupoProduto>
{
    public void Configure(EntityTypeBuilder<ComboItemGrupoProduto> e)
    {
        e.ToTable("combo_item_grupo_produto");
        e.HasKey(x => x.Id);

        // Only the product id is stored; no relationship to a product entity is configured here.
        e.Property(x => x.IdProduto).IsRequired();

        e.HasOne(x => x.ComboItemGrupo)
            .WithMany(g => g.ProdutosPermitidos)
            .HasForeignKey(x => x.IdComboItemGrupo)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
