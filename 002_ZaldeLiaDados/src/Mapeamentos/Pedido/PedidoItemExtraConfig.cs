/*
 * Maps PedidoItemExtra, the extras attached to an order item, to pedido_item_extra with explicit
 * lowercase column, constraint and index names. Each row belongs to a PedidoItem and may also
 * point to one PedidoItemProduto sub-item. The row stores the names of the extra, its group and
 * the linked product next to the Extra and GrupoExtra keys, and it holds unit and total values as
 * money.
 */
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class PedidoItemExtraConfig : IEntityTypeConfiguration<PedidoItemExtra>
    {
        public void Configure(EntityTypeBuilder<PedidoItemExtra> e)
        {
            e.ToTable("pedido_item_extra");

            e.HasKey(p => p.Id);
            e.Property(p => p.Id).HasColumnName("id");
            e.Property(p => p.IdPedidoItem).HasColumnName("idpedidoitem").IsRequired();
            // This link is optional: when set, the extra applies to one sub-item, and otherwise it
            // applies only to the item as a whole.
            e.Property(p => p.IdPedidoItemProduto).HasColumnName("idpedidoitemproduto");
            e.Property(p => p.NomeSaborVinculado).HasColumnName("nomesaborvinculado");
            // If EF sends false, which is the property's default value, it leaves the column out
            // of the insert and the database default of false fills it, so the stored value is the
            // same either way.
            e.Property(p => p.EhExtraGeral).HasColumnName("ehextrageral").IsRequired().HasDefaultValue(false);
            e.Property(p => p.IdExtra).HasColumnName("idextra").IsRequired();
            e.Property(p => p.IdGrupoExtra).HasColumnName("idgrupoextra").IsRequired();
            e.Property(p => p.NomeExtra).HasColumnName("nomeextra").IsRequired();
            e.Property(p => p.NomeGrupoExtra).HasColumnName("nomegrupoextra").IsRequired();
            e.Property(p => p.Quantidade).HasColumnName("quantidade").IsRequired();
            // Precision 12 with scale 2 allows up to ten digits before the decimal point, for
            // example 9999999999.99, and any value beyond that range is rejected by the column.
            e.Property(p => p.ValorUnitario).HasColumnName("valorunitario").HasPrecision(12, 2).IsRequired();
            e.Property(p => p.ValorTotal).HasColumnName("valortotal").HasPrecision(12, 2).IsRequired();

            // Deleting the parent order item also deletes its extras.
            e.HasOne(p => p.PedidoItem)
             .WithMany(i => i.Extras)
             .HasForeignKey(p => p.IdPedidoItem)
             .OnDelete(DeleteBehavior.Cascade)
             .HasConstraintName("fk_pedido_item_extra__pedido_item");

            // Extra and GrupoExtra use Restrict, so neither can be deleted while an order extra
            // still references it.
            e.HasOne(p => p.Extra)
             .WithMany()
             .HasForeignKey(p => p.IdExtra)
             .OnDelete(DeleteBehavior.Restrict)
             .HasConstraintName("fk_pedido_item_extra__extra");

            e.HasOne(p => p.GrupoExtra)
             .WithMany()
             .HasForeignKey(p => p.IdGrupoExtra)
             .OnDelete(DeleteBehavior.Restrict)
             .HasConstraintName("fk_pedido_item_extra__grupo_extra");

            // FK para o sub-item de produto. SET NULL ao apagar o sub-item pai.
            e.HasOne(p => p.PedidoItemProduto)
             .WithMany(pip => pip.Extras)
             .HasForeignKey(p => p.IdPedidoItemProduto)
             .OnDelete(DeleteBehavior.SetNull)
             .HasConstraintName("fk_pedido_item_extra__pedido_item_produto");

            // These indexes on both foreign keys speed up loading the extras of an item or of a
            // sub-item.
            e.HasIndex(p => p.IdPedidoItem).HasDatabaseName("ix_pedido_item_extra_idpedidoitem");
            e.HasIndex(p => p.IdPedidoItemProduto).HasDatabaseName("ix_pedido_item_extra_idpedidoitemproduto");
        }
    }
}
