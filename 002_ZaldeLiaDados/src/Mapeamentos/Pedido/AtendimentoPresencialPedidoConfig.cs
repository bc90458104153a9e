/*
 * Maps the link rows that attach orders to an in-person session, recording the user who entered
 * each one.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido;

public class AtendimentoPresencialPedidoConfig : IEntityTypeConfiguration<AtendimentoPresencialPedido>
{
    public void Configure(EntityTypeBuilder<AtendimentoPresencialPedido> e)
    {
        e.ToTable("atendimentos_presenciais_pedidos");
        e.HasKey(x => x.Id);

        e.HasIndex(x => x.IdAtendimentoPresencial)
            .HasDatabaseName("ix_atendimentos_presenciais_pedidos_atendimento");

        // Unique IdPedido means an order can sit in at most one session.
        e.HasIndex(x => x.IdPedido)
            .HasDatabaseName("ux_atendimentos_presenciais_pedidos_pedido")
            .IsUnique();

        // Deleting a session cascades to its links, while Restrict below blocks deleting an order
        // that is still linked.
        e.HasOne(x => x.AtendimentoPresencial)
            .WithMany(x => x.Pedidos)
            .HasForeignKey(x => x.IdAtendimentoPresencial)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne<ZaldeLia.Entidades.Pedido.Pedido>(x => x.Pedido)
            .WithMany()
            .HasForeignKey(x => x.IdPedido)
            .OnDelete(DeleteBehavior.Restrict);

        // Restrict keeps a user from being deleted while referenced by IdUsuarioLancamento on any
        // link.
        e.HasOne<Usuario>()
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioLancamento)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
