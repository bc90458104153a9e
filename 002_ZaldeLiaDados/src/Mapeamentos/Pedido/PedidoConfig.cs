/*
 * Maps the order entity to the pedido table. It sets how each reference behaves when its target
 * row is deleted, pins column names and timestamp types, and declares the lookup indexes. Most
 * references use Restrict, which makes the database refuse to delete a comanda, user, coupon or
 * client that orders still point at. The manual address and the store client use SetNull, so their
 * deletion only clears the order's foreign key. The fingerprint columns and their composite index
 * support finding earlier orders of a company with the same address and items.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class PedidoConfig : IEntityTypeConfiguration<Entidades.Pedido.Pedido>
    {
        public void Configure(EntityTypeBuilder<Entidades.Pedido.Pedido> e)
        {
            e.ToTable("pedido");
            e.HasKey(p => p.Id);
            e.HasOne(p => p.Comanda)
                .WithMany(c => c.Pedidos)
                .HasForeignKey(p => p.IdComanda)
                .OnDelete(DeleteBehavior.Restrict);

            // No OnDelete is given here, so the delete behaviour follows EF Core's convention,
            // which depends on whether IdEmpresa is nullable.
            e.HasOne(p => p.EmpresaContratante)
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

            e.HasOne(p => p.EnderecoManual)
                .WithMany()
                .HasForeignKey(p => p.IdEnderecoManual)
                .OnDelete(DeleteBehavior.SetNull);

            e.HasOne(p => p.CupomDesconto)
                .WithMany()
                .HasForeignKey(p => p.IdCupomDesconto)
                .OnDelete(DeleteBehavior.Restrict);

                 e.HasOne(p => p.ClienteLoja)
               .WithMany(c => c.Pedidos)
               .HasForeignKey(p => p.IdClienteLoja)
               .OnDelete(DeleteBehavior.SetNull);

            /* associar o cliente da loja ao pedido */
            e.HasOne(p => p.Cliente)
                .WithMany(c => c.Pedidos)
                .HasForeignKey(p => p.IdCliente)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasIndex(p => p.IdCliente).HasDatabaseName("ix_pedido_idcliente");

            /* propriedades com mapeamento de nome de coluna mais explícito */
            e.Property(p => p.TipoPedido).HasColumnName("tipo_pedido");

            // EF Core leaves a property still at its CLR default out of the INSERT, so an order
            // whose Origem was never set is stored as OrigemPedido.Legado.
            e.Property(p => p.Origem)
                .HasColumnName("origem")
                .HasDefaultValue(OrigemPedido.Legado);

            e.Property(p => p.TemCombo)
                .HasColumnName("tem_combo")
                .HasDefaultValue(false);

            /* Propriedades de data: usar timestamp with time zone para evitar problemas de offset */
            e.Property(p => p.DataPedido).HasColumnName("datapedido").HasColumnType("timestamp with time zone");
            e.Property(p => p.DataCriacao).HasColumnName("datacriacao").HasColumnType("timestamp with time zone");
            e.Property(p => p.DataAlteracao).HasColumnName("dataalteracao").HasColumnType("timestamp with time zone");

            // Both fingerprints are capped at 64 characters, the same limit
            // PedidoDuplicidadeControle uses for its matching columns.
            e.Property(p => p.FingerprintEndereco).HasMaxLength(64);
            e.Property(p => p.FingerprintItens).HasMaxLength(64);

            // This index is not unique, so orders with equal fingerprints can coexist. Putting
            // DataCriacao last lets a query for one company and both fingerprints also range over
            // creation time.
            e.HasIndex(p => new { p.IdEmpresa, p.FingerprintEndereco, p.FingerprintItens, p.DataCriacao });
            e.HasIndex(p => p.IdEmpresa).HasDatabaseName("ix_pedido_idempresa");
        }
    }
}
