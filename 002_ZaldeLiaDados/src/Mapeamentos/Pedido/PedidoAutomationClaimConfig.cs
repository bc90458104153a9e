/*
 * Maps the order automation claim entity to the pedidoautomationclaim table with Entity Framework
 * Core, giving each column a lowercase name, bounding string lengths and declaring indexes and
 * foreign keys. EF Core calls Configure while building the model, not per query. The main rule is
 * enforced in the database by a filtered unique index. It lets each company, order and box
 * combination hold only one row whose status is Claimed or Received, while rows in any other
 * status may repeat.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public sealed class PedidoAutomationClaimConfig : IEntityTypeConfiguration<PedidoAutomationClaim>
    {
        public void Configure(EntityTypeBuilder<PedidoAutomationClaim> e)
        {
            e.ToTable("pedidoautomationclaim");

            e.HasKey(x => x.Id);

            e.Property(x => x.ClaimId)
                .HasColumnName("claimid")
                .HasMaxLength(80)
                .IsRequired();

            e.Property(x => x.CaixaId)
                .HasColumnName("caixaid")
                .HasMaxLength(120)
                .IsRequired();

            e.Property(x => x.InstanciaAutomationId)
                .HasColumnName("instanciaautomationid")
                .HasMaxLength(160)
                .IsRequired();

            e.Property(x => x.Status)
                .HasColumnName("status")
                .HasMaxLength(24)
                .IsRequired();

            // None of the four timestamps calls IsRequired, so whether they accept null follows
            // the entity's property types.
            e.Property(x => x.DataClaimUtc)
                .HasColumnName("dataclaimutc")
                .HasColumnType("timestamp with time zone");

            e.Property(x => x.ExpiraEmUtc)
                .HasColumnName("expiraemutc")
                .HasColumnType("timestamp with time zone");

            e.Property(x => x.DataConfirmacaoRecebimentoUtc)
                .HasColumnName("dataconfirmacaorecebimentoutc")
                .HasColumnType("timestamp with time zone");

            e.Property(x => x.DataProcessamentoUtc)
                .HasColumnName("dataprocessamentoutc")
                .HasColumnType("timestamp with time zone");

            // ClaimId is unique across the whole table, not per company.
            e.HasIndex(x => x.ClaimId)
                .IsUnique()
                .HasDatabaseName("ux_pedidoautomationclaim_claimid");

            e.HasIndex(x => new { x.IdEmpresa, x.IdPedido, x.CaixaId })
                .HasDatabaseName("ix_pedidoautomationclaim_empresa_pedido_caixa");

            // The column order lets a query filter on company and status and then range over
            // ExpiraEmUtc within that slice.
            e.HasIndex(x => new { x.IdEmpresa, x.Status, x.ExpiraEmUtc })
                .HasDatabaseName("ix_pedidoautomationclaim_empresa_status_expira");

            // The filter is raw SQL on the column name status and the literal values Claimed and
            // Received, so renaming that column or those status texts changes which rows the
            // uniqueness covers.
            e.HasIndex(x => new { x.IdEmpresa, x.IdPedido, x.CaixaId })
                .IsUnique()
                .HasFilter("status IN ('Claimed', 'Received')")
                .HasDatabaseName("ux_pedidoautomationclaim_ativo");

            // Deleting an order or a company removes its claim rows through the cascade.
            e.HasOne(x => x.Pedido)
                .WithMany()
                .HasForeignKey(x => x.IdPedido)
                .OnDelete(DeleteBehavior.Cascade);

            e.HasOne(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
