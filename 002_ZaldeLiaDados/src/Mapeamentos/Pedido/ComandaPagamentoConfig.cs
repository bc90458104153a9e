/*
 * Holds two mappings: a per-company comanda counter and comanda payments. The counter uses the
 * company id as its key, so there is at most one counter row per company, and that row is removed
 * together with the company.
 */
using ZaldeLia.Entidades.Atendimento;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public sealed class ContadorComandaEmpresaConfig : IEntityTypeConfiguration<ContadorComandaEmpresa>
    {
        public void Configure(EntityTypeBuilder<ContadorComandaEmpresa> e)
        {
            e.ToTable("contadores_comanda_empresa");
            e.HasKey(x => x.IdEmpresa);

            e.HasOne(x => x.Empresa)
                .WithOne()
                .HasForeignKey<ContadorComandaEmpresa>(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }

    public sealed class ComandaPagamentoConfig : IEntityTypeConfiguration<ComandaPagamento>
    {
        public void Configure(EntityTypeBuilder<ComandaPagamento> e)
        {
            // Unlike in-person payments, the amount must be strictly positive and any received
            // value must cover it. An amount of 30.00 with 50.00 received passes and leaves room
            // for 20.00 change, while 20.00 received fails.
            e.ToTable("comandas_pagamentos", t => t.HasCheckConstraint(
                "ck_comandas_pagamentos_valores",
                "valor > 0 AND (valorrecebido IS NULL OR valorrecebido >= valor) AND (troco IS NULL OR troco >= 0)"));

            e.HasKey(x => x.Id);

            e.Property(x => x.Valor).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorRecebido).HasColumnType("numeric(12,2)");
            e.Property(x => x.Troco).HasColumnType("numeric(12,2)");
            e.Property(x => x.ConsiderarNoFechamento).HasDefaultValue(true);
            e.Property(x => x.MotivoCancelamento).HasMaxLength(500);

            e.HasIndex(x => x.IdComanda).HasDatabaseName("ix_comandas_pagamentos_comanda");

            // Deleting a comanda deletes all its payments with it.
            e.HasOne(x => x.Comanda)
                .WithMany(x => x.Pagamentos)
                .HasForeignKey(x => x.IdComanda)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
