/*
 * Maps in-person attendance payments to their own table, stores the amounts as two-decimal
 * numerics, and guards them with a database check constraint. Each payment belongs to one
 * attendance and is deleted with it. It may point to an operator cash register that can be removed
 * under it. It also references a user who cannot be deleted while payments point to them.
 */
using ZaldeLia.Entidades.Atendimento;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class AtendimentoPresencialPagamentoConfig : IEntityTypeConfiguration<AtendimentoPresencialPagamento>
    {
        public void Configure(EntityTypeBuilder<AtendimentoPresencialPagamento> e)
        {
            // The check allows a zero amount and null received or change values, and it never
            // compares the received value with the amount.
            e.ToTable("atendimentos_presenciais_pagamentos", t => t.HasCheckConstraint(
                "ck_atendimentos_presenciais_pagamentos_valores",
                "valor >= 0 AND (valorrecebido IS NULL OR valorrecebido >= 0) AND (troco IS NULL OR troco >= 0)"));

            e.HasKey(x => x.Id);

            e.Property(x => x.Valor).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorRecebido).HasColumnType("numeric(12,2)");
            e.Property(x => x.Troco).HasColumnType("numeric(12,2)");

            e.HasIndex(x => x.IdAtendimentoPresencial).HasDatabaseName("ix_atendimentos_presenciais_pagamentos_atendimento");
            e.HasIndex(x => x.IdCaixaOperador).HasDatabaseName("ix_atendimentos_presenciais_pagamentos_caixa");

            e.HasOne(x => x.AtendimentoPresencial)
                .WithMany(x => x.Pagamentos)
                .HasForeignKey(x => x.IdAtendimentoPresencial)
                .OnDelete(DeleteBehavior.Cascade);

            // SetNull needs a nullable key, so deleting the register keeps the payment and only
            // clears IdCaixaOperador.
            e.HasOne(x => x.CaixaOperador)
                .WithMany(x => x.Pagamentos)
                .HasForeignKey(x => x.IdCaixaOperador)
                .OnDelete(DeleteBehavior.SetNull);

            e.HasOne<ZaldeLia.Entidades.Empresa.Usuario>()
                .WithMany()
                .HasForeignKey(x => x.IdUsuario)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
