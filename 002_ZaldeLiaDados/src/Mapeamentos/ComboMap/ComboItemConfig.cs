/*
 * Maps the slots that make up a combo, each with an order, a quantity, a selection type and an
 * optional fixed product id. Items belong to the combo's Itens and are deleted with it.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboItemConfig : IEntityTypeConfiguration<ComboItem>
{
    public void Configure(EntityTypeBuilder<ComboItem> e)
    {
        e.ToTable("combo_item");
        e.HasKey(x => x.Id);

        e.Property(x => x.Ordem).IsRequired();
        e.Property(x => x.Quantidade).IsRequired();
        e.Property(x => x.TipoSelecao).IsRequired();
        // Listed with no options, so its nullability and column type come from the CLR type and EF
        // conventions.
        e.Property(x => x.IdProdutoFixo);

        e.HasOne(x => x.Combo)
            .WithMany(c => c.Itens)
            .HasForeignKey(x => x.IdCombo)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
