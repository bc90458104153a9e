/*
 * Maps payment methods to forma_pagamento, each owned by a company and stamped with creating and
 * last-altering users. Names and third-party codes are unique per company, and a non-unique index
 * on company plus Ordem speeds per-company lookups sorted by Ordem.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Financeiro;

public class FormaPagamentoConfig : IEntityTypeConfiguration<FormaPagamento>
{
    public void Configure(EntityTypeBuilder<FormaPagamento> e)
    {
        e.ToTable("forma_pagamento");
        e.HasKey(f => f.Id);

        e.Property(f => f.IdEmpresa).IsRequired();
        e.Property(f => f.Nome).IsRequired().HasMaxLength(120);
        e.Property(f => f.CodigoTerceiro).IsRequired().HasMaxLength(60);
        e.Property(f => f.Descricao).HasMaxLength(250);
        e.Property(f => f.PermiteTroco).HasDefaultValue(false);
        e.Property(f => f.DisponivelOnline).HasDefaultValue(true);
        // Precision 10 with scale 2 leaves 8 integer digits, so 12345678.99 is the largest value
        // that fits.
        e.Property(f => f.TaxaPercentual).HasPrecision(10, 2);

        e.Property(f => f.DataCriacao).IsRequired();
        e.Property(f => f.IdUsuarioCriacao).IsRequired();

        e.HasOne<EmpresaContratante>(f => f.Empresa)
            .WithMany()
            .HasForeignKey(f => f.IdEmpresa);

        // Restrict blocks deleting a user still referenced as creator or alterer of any payment
        // method.
        e.HasOne<Usuario>(f => f.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(f => f.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne<Usuario>(f => f.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(f => f.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasIndex(f => new { f.IdEmpresa, f.Nome })
            .IsUnique();

        e.HasIndex(f => new { f.IdEmpresa, f.CodigoTerceiro })
            .IsUnique();

        e.HasIndex(f => new { f.IdEmpresa, f.Ordem });
    }
}
