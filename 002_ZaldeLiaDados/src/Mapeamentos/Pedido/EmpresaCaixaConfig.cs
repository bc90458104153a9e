/*
 * Maps company cash registers to empresacaixa with explicit lowercase column names, a per-company
 * unique code, and database defaults for flags, ordering and creation time. Registers belong to a
 * company and are deleted along with it.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido;

public class EmpresaCaixaConfig : IEntityTypeConfiguration<EmpresaCaixa>
{
    public void Configure(EntityTypeBuilder<EmpresaCaixa> e)
    {
        e.ToTable("empresacaixa");
        e.HasKey(x => x.Id);

        // Column names are spelled out, so any raw SQL against this table must use these exact
        // lowercase names.
        e.Property(x => x.Id)
            .HasColumnName("id");

        e.Property(x => x.IdEmpresa)
            .HasColumnName("idempresa")
            .IsRequired();

        e.Property(x => x.Codigo)
            .HasColumnName("codigo")
            .HasMaxLength(60)
            .IsRequired();

        e.Property(x => x.Nome)
            .HasColumnName("nome")
            .HasMaxLength(120)
            .IsRequired();

        e.Property(x => x.Ativo)
            .HasColumnName("ativo")
            .HasDefaultValue(true)
            .IsRequired();

        e.Property(x => x.UsaAutomation)
            .HasColumnName("usaautomation")
            .HasDefaultValue(true)
            .IsRequired();

        // Rows inserted without Ordem get 0 from the database default.
        e.Property(x => x.Ordem)
            .HasColumnName("ordem")
            .HasDefaultValue(0)
            .IsRequired();

        // CURRENT_TIMESTAMP applies only when the insert omits DataCriacao.
        e.Property(x => x.DataCriacao)
            .HasColumnName("datacriacao")
            .HasColumnType("timestamp with time zone")
            .HasDefaultValueSql("CURRENT_TIMESTAMP");

        e.Property(x => x.DataAlteracao)
            .HasColumnName("dataalteracao")
            .HasColumnType("timestamp with time zone");

        // Code CX1 may exist once in each company; a second CX1 in the same company fails the
        // insert.
        e.HasIndex(x => new { x.IdEmpresa, x.Codigo })
            .IsUnique()
            .HasDatabaseName("ux_empresacaixa_empresa_codigo");

        e.HasOne<EmpresaContratante>(x => x.EmpresaContratante)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
