/*
 * Maps delivery fee rules per company and stores the rule type as a short so database checks can
 * test it as a number. The check constraints and the filtered unique index read that stored number
 * and the raw column names. Renaming a column or renumbering the type enum therefore needs
 * matching edits to those SQL strings.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Customizacao;

public class TaxaEntregaRegraConfig : IEntityTypeConfiguration<TaxaEntregaRegra>
{
    public void Configure(EntityTypeBuilder<TaxaEntregaRegra> e)
    {
        e.ToTable("taxa_entrega_regra");

        e.Property(x => x.Tipo)
            .HasConversion<short>();

        // Precision 8 with scale 2 allows distances up to 999999.99 km.
        e.Property(x => x.DistanciaMinKm)
            .HasPrecision(8, 2);

        e.Property(x => x.DistanciaMaxKm)
            .HasPrecision(8, 2);

        // A type 1 rule passes its check with this value alone (for example 1.50), or with both
        // distances plus ValorTaxaFixa (for example 0 to 5 km at 7.00). Setting any CEP on a type
        // 1 rule makes it fail.
        e.Property(x => x.ValorTaxaPorKm)
            .HasPrecision(10, 2);

        // A type 2 rule is rejected unless both this value and Cep are set.
        e.Property(x => x.ValorTaxaFixa)
            .HasPrecision(10, 2);

        e.Property(x => x.ValorMinimoEntregaGratis)
            .HasPrecision(10, 2);

        e.Property(x => x.Cep)
            .HasMaxLength(8)
            .IsRequired(false);   // opcional (só regra tipo ENDERECO preenche)

        e.Property(x => x.Cidade)
            .HasMaxLength(100)
            .IsRequired(false);   // opcional

        e.Property(x => x.Bairro)
            .HasMaxLength(120)
            .IsRequired(false);   // opcional

        e.Property(x => x.Rua)
            .HasMaxLength(200)
            .IsRequired(false);   // opcional

        // FKs
        e.HasOne(x => x.Empresa)
            .WithMany(x => x.TaxasEntregaRegras)
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict means a user recorded as the creator or the last editor of a rule cannot be
        // deleted while that rule exists.
        e.HasOne(x => x.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);

        // Índices
        e.HasIndex(x => new { x.IdEmpresa, x.Tipo })
            .HasDatabaseName("ix_taxa_entrega_empresa_tipo");

        // Under PostgreSQL's default NULL handling, rows with a null Cidade, Bairro or Rua never
        // match each other here. Two address rules with the same CEP and a null Bairro can both be
        // inserted.
        e.HasIndex(x => new { x.IdEmpresa, x.Cep, x.Cidade, x.Bairro, x.Rua })
            .HasDatabaseName("ux_taxa_entrega_endereco")
            .IsUnique()
            .HasFilter("tipo = 2"); // unicidade por endereço somente para regra tipo ENDERECO

        // This index is not unique, so the database does not stop a company from having
        // overlapping or repeated distance ranges.
        e.HasIndex(x => new { x.IdEmpresa, x.DistanciaMinKm, x.DistanciaMaxKm })
            .HasDatabaseName("ix_taxa_entrega_faixa");

        // Tipo_KM: sem CEP; exige (faixa + ValorTaxaFixa) OU ValorTaxaPorKm
        e.HasCheckConstraint(
            "ck_taxa_entrega_por_km",
            @"(
                    tipo = 1
                    AND cep IS NULL
                    AND (
                          (distanciaminkm IS NOT NULL AND distanciamaxkm IS NOT NULL AND valortaxafixa IS NOT NULL)
                       OR (valortaxaporkm IS NOT NULL)
                    )
                ) OR (tipo <> 1)"
        );

        // Tipo_ENDERECO: exige CEP + ValorTaxaFixa
        e.HasCheckConstraint(
            "ck_taxa_entrega_por_endereco",
            @"(tipo = 2 AND cep IS NOT NULL AND valortaxafixa IS NOT NULL) OR (tipo <> 2)"
        );
    }
}
