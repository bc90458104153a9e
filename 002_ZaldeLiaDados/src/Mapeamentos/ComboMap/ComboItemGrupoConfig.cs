/*
 * Maps the product groups offered inside a combo item: a pricing type, an optional fixed group
 * price and a flag for using every product in the group. Groups are removed when their item is
 * deleted.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboItemGrupoConfig : IEntityTypeConfiguration<ComboItemGrupo>
{
    public void Configure(EntityTypeBuilder<ComboItemGrupo> e)
    {
        e.ToTable("combo_item_grupo");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdGrupoProduto).IsRequired();
        e.Property(x => x.TipoPrecoGrupo).IsRequired();
        // Has the same numeric(10,2) bounds as the combo's fixed price: two decimals and a maximum
        // of 99999999.99.
        e.Property(x => x.PrecoFixoGrupo).HasColumnType("numeric(10,2)");
        e.Property(x => x.UsarTodosProdutosDoGrupo).IsRequired();

        e.HasOne(x => x.ComboItem)
            .WithMany(ci => ci.Grupos)
            .HasForeignKey(x => x.IdComboItem)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
