/*
 * Maps order items to pedido_item. Each item is tied to its order with a cascade, so items are
 * deleted with their order. The mapping also records an optional cancellation reason and the user
 * who cancelled. Combo-related columns, renamed here, describe where an item sits inside a combo.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class PedidoItemConfig : IEntityTypeConfiguration<PedidoItem>
    {
        public void Configure(EntityTypeBuilder<PedidoItem> e)
        {
            e.ToTable("pedido_item");
            e.HasKey(p => p.Id);

            e.HasOne(p => p.Pedido)
                .WithMany(p => p.Itens)
                .HasForeignKey(p => p.IdPedido)
                .OnDelete(DeleteBehavior.Cascade);

            e.HasIndex(p => p.IdPedido).HasDatabaseName("ix_pedido_item_idpedido");

            // Cancellation reasons are capped at 500 characters.
            e.Property(x => x.MotivoCancelamento).HasMaxLength(500);
            // A user recorded as canceller cannot be deleted while items still reference them.
            e.HasOne(x => x.UsuarioCancelamento)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioCancelamento)
                .OnDelete(DeleteBehavior.Restrict);

            
            // Items saved without EhCombo set are stored with eh_combo false by the database
            // default.
            e.Property(x => x.EhCombo).HasColumnName("eh_combo").HasDefaultValue(false);

            e.Property(x => x.IdCombo).HasColumnName("id_combo");

            e.HasIndex(x => x.IdCombo).HasDatabaseName("ix_pedido_item_idcombo");

          
            // These combo columns only get names here, so their types and nullability come from
            // the entity's properties.
            e.Property(x => x.ComboOrdem).HasColumnName("comboordem");
            e.Property(x => x.IdComboItem).HasColumnName("idcomboitem");
            e.Property(x => x.ComboItemOrdem).HasColumnName("comboitemordem");
            e.Property(x => x.ComboNome).HasColumnName("combonome");
        }


    }
}
