/*
 * Maps purchase-history rows, each tying one client to one order within a company. The composite
 * unique index allows one row per client and order pair, so a second insert for the same pair
 * fails in the database. All three foreign keys use Restrict, so a company, client or order cannot
 * be deleted while history rows still point to it.
 */
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Cliente;

public class ClienteHistoricoCompraConfig : IEntityTypeConfiguration<ClienteHistoricoCompra>
{
    public void Configure(EntityTypeBuilder<ClienteHistoricoCompra> e)
    {
        e.ToTable("cliente_historico_compra");

        e.HasKey(x => x.Id);

        e.HasIndex(x => x.IdEmpresa)
            .HasDatabaseName("ix_cliente_historico_compra_idempresa");

        e.HasIndex(x => x.IdCliente)
            .HasDatabaseName("ix_cliente_historico_compra_idcliente");

        e.HasIndex(x => x.IdPedido)
            .HasDatabaseName("ix_cliente_historico_compra_idpedido");

        e.HasIndex(x => new { x.IdCliente, x.IdPedido })
            .IsUnique()
            .HasDatabaseName("ux_cliente_historico_compra_cliente_pedido");

        e.HasOne(x => x.Empresa)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);

        // Only this relationship is navigable from the parent side, through
        // Cliente.HistoricoCompras.
        e.HasOne(x => x.Cliente)
            .WithMany(x => x.HistoricoCompras)
            .HasForeignKey(x => x.IdCliente)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.Pedido)
            .WithMany()
            .HasForeignKey(x => x.IdPedido)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
