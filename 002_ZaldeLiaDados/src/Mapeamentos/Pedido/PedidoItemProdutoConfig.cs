/*
 * Maps PedidoItemProduto, the rows listed in an order item's Sabores collection, to
 * pedido_item_produto. Each row is deleted together with its order item and has an optional,
 * restricted link to Produto.
 */
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class PedidoItemProdutoConfig : IEntityTypeConfiguration<PedidoItemProduto>
    {
        public void Configure(EntityTypeBuilder<PedidoItemProduto> e)
        {
            e.ToTable("pedido_item_produto");

            e.HasKey(p => p.Id);
            e.Property(p => p.Id).HasColumnName("id");
            e.Property(p => p.IdPedidoItem).HasColumnName("idpedidoitem").IsRequired();
            // IdProduto has no IsRequired call, so a row may exist without a product if the
            // property type allows null.
            e.Property(p => p.IdProduto).HasColumnName("idproduto");

            // Deleting the order item removes these sub-items along with it.
            e.HasOne(p => p.PedidoItem)
             .WithMany(i => i.Sabores)
             .HasForeignKey(p => p.IdPedidoItem)
             .OnDelete(DeleteBehavior.Cascade)
             .HasConstraintName("fk_pedido_item_produto__pedido_item");

            // A Produto cannot be deleted while any sub-item still references it.
            e.HasOne(p => p.Produto)
             .WithMany()
             .HasForeignKey(p => p.IdProduto)
             .OnDelete(DeleteBehavior.Restrict)
             .HasConstraintName("fk_pedido_item_produto__produto");

            e.HasIndex(p => p.IdPedidoItem).HasDatabaseName("ix_pedido_item_produto_idpedidoitem");
            e.HasIndex(p => p.IdProduto).HasDatabaseName("ix_pedido_item_produto_idproduto");
        }
    }
}
