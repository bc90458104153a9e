/*
 * Maps PedidoProcessamentoDestino to pedidoprocessamentodestino, with one row per contracting
 * company, order and IdEmpresaCaixa company. Each row carries a status, creation, update and
 * processing timestamps, and error text.
 */
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class PedidoProcessamentoDestinoConfig : IEntityTypeConfiguration<PedidoProcessamentoDestino>
    {
        public void Configure(EntityTypeBuilder<PedidoProcessamentoDestino> e)
        {
            e.ToTable("pedidoprocessamentodestino");

            e.HasKey(x => x.Id);
            e.Property(x => x.Id).HasColumnName("id");
            e.Property(x => x.IdEmpresa).HasColumnName("idempresa").IsRequired();
            e.Property(x => x.IdPedido).HasColumnName("idpedido").IsRequired();
            e.Property(x => x.IdEmpresaCaixa).HasColumnName("idempresacaixa").IsRequired();
            // Because Status has a database default, EF omits it when the value equals the CLR
            // default. For an int, setting Status to 0 on insert therefore stores 1.
            e.Property(x => x.Status).HasColumnName("status").IsRequired().HasDefaultValue(1);
            // CURRENT_TIMESTAMP fills this column on the server when the insert leaves DataCriacao
            // at its CLR default.
            e.Property(x => x.DataCriacao).HasColumnName("datacriacao").IsRequired().HasColumnType("timestamp with time zone").HasDefaultValueSql("CURRENT_TIMESTAMP");
            e.Property(x => x.DataAtualizacao).HasColumnName("dataatualizacao").HasColumnType("timestamp with time zone");
            e.Property(x => x.DataProcessamento).HasColumnName("dataprocessamento").HasColumnType("timestamp with time zone");
            e.Property(x => x.MensagemErro).HasColumnName("mensagemerro").HasColumnType("text");

            // Only one row may exist for a given company, order and IdEmpresaCaixa, so a duplicate
            // insert fails with a unique violation.
            e.HasIndex(x => new { x.IdEmpresa, x.IdPedido, x.IdEmpresaCaixa }).HasDatabaseName("ux_pedidoprocessamento_empresa_pedido_caixa").IsUnique();

            // Deleting the order or the contracting company removes these rows, while the
            // IdEmpresaCaixa company cannot be deleted as long as any row references it.
            e.HasOne(x => x.Pedido).WithMany().HasForeignKey(x => x.IdPedido).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.EmpresaContratante).WithMany().HasForeignKey(x => x.IdEmpresa).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.EmpresaCaixa).WithMany().HasForeignKey(x => x.IdEmpresaCaixa).OnDelete(DeleteBehavior.Restrict);
        }
    }
}
