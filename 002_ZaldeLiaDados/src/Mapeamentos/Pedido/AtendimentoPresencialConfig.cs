/*
 * Maps in-person service sessions, linking company, opening and closing users, an optional
 * customer and cash operator, and a table or tab number to a running total. Check constraints and
 * filtered unique indexes allow one session in status 1 or 2 per table or tab within a company,
 * and Versao guards concurrent writes.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido;

public class AtendimentoPresencialConfig : IEntityTypeConfiguration<AtendimentoPresencial>
{
    public void Configure(EntityTypeBuilder<AtendimentoPresencial> e)
    {
        e.ToTable("atendimentos_presenciais", t =>
        {
            // Tipo decides the reference: 1 has neither table nor tab, 2 needs idmesa only, 3
            // needs numerocomanda only, so a tipo 2 row carrying numerocomanda 15 is rejected. The
            // SQL names columns directly, so it must follow any column rename.
            t.HasCheckConstraint(
                "ck_atendimentos_presenciais_tipo_referencia",
                "(tipo = 1 AND idmesa IS NULL AND numerocomanda IS NULL) OR " +
                "(tipo = 2 AND idmesa IS NOT NULL AND numerocomanda IS NULL) OR " +
                "(tipo = 3 AND idmesa IS NULL AND numerocomanda IS NOT NULL)");

            t.HasCheckConstraint(
                "ck_atendimentos_presenciais_valor_total",
                "valortotal >= 0");
        });

        e.HasKey(x => x.Id);

        e.Property(x => x.ValorTotal)
            .HasColumnType("numeric(12,2)");

        // EF adds Versao's original value to UPDATE and DELETE filters, so a row changed meanwhile
        // matches zero rows and raises a concurrency exception.
        e.Property(x => x.Versao)
            .HasDefaultValue(1)
            .IsConcurrencyToken();

        e.HasOne<Mesa>(x => x.Mesa)
            .WithMany()
            .HasForeignKey(x => x.IdMesa)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne<ClienteLoja>(x => x.ClienteLoja)
            .WithMany()
            .HasForeignKey(x => x.IdClienteLoja)
            .OnDelete(DeleteBehavior.SetNull);

        e.HasOne<CaixaOperador>(x => x.CaixaOperador)
            .WithMany(x => x.Atendimentos)
            .HasForeignKey(x => x.IdCaixaOperador)
            .OnDelete(DeleteBehavior.SetNull);

        e.HasOne<EmpresaContratante>()
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne<Usuario>()
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioAbertura)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne<Usuario>()
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioFechamento)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasIndex(x => new { x.IdEmpresa, x.Status })
            .HasDatabaseName("ix_atendimentos_presenciais_empresa_status");

        // Only rows with a table and status 1 or 2 enter this index, so a second such session on
        // the same table fails while sessions in other statuses may remain.
        e.HasIndex(x => new { x.IdEmpresa, x.IdMesa })
            .HasDatabaseName("ux_atendimentos_presenciais_empresa_mesa_aberto")
            .IsUnique()
            .HasFilter("idmesa IS NOT NULL AND status IN (1, 2)");

        e.HasIndex(x => new { x.IdEmpresa, x.NumeroComanda })
            .HasDatabaseName("ux_atendimentos_presenciais_empresa_comanda_aberta")
            .IsUnique()
            .HasFilter("numerocomanda IS NOT NULL AND status IN (1, 2)");
    }
}
