/*
 * Maps comandas with their monetary totals, cancellation reason and links to company, table, store
 * customer and opening and closing users. Three filtered unique indexes enforce the numbering and
 * table-occupation rules in the database itself, and a check constraint keeps every amount
 * non-negative.
 */
using ZaldeLia.Entidades.Atendimento;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public sealed class ComandaConfig : IEntityTypeConfiguration<Comanda>
    {
        public void Configure(EntityTypeBuilder<Comanda> e)
        {
            e.ToTable("comandas", t => t.HasCheckConstraint(
                "ck_comandas_valores",
                "valorsubtotal >= 0 AND valordesconto >= 0 AND valortaxaentrega >= 0 AND valortotal >= 0"));

            e.HasKey(x => x.Id);

            e.Property(x => x.ValorSubtotal).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorDesconto).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorTaxaEntrega).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorTotal).HasColumnType("numeric(12,2)");
            e.Property(x => x.MotivoCancelamento).HasMaxLength(500);

            // Among rows with situacao 1, a table holds at most one comanda per company. Rows
            // without a table are never compared.
            e.HasIndex(x => new { x.IdEmpresa, x.IdMesa })
                .HasDatabaseName("ux_comandas_empresa_mesa_aberta")
                .HasFilter("situacao = 1 AND idmesa IS NOT NULL")
                .IsUnique();

            // When tiponumeracao is 1, numbers may repeat across operational dates: number 5 on
            // two different dates passes, but number 5 twice on the same date fails.
            e.HasIndex(x => new { x.IdEmpresa, x.DataOperacional, x.Numero })
                .HasDatabaseName("ux_comandas_empresa_data_numero")
                .HasFilter("tiponumeracao = 1")
                .IsUnique();

            // When tiponumeracao is 2 the date is ignored, so number 5 may appear only once per
            // company. Rows with other numbering types fall under neither index.
            e.HasIndex(x => new { x.IdEmpresa, x.Numero })
                .HasDatabaseName("ux_comandas_empresa_numero_sequencial")
                .HasFilter("tiponumeracao = 2")
                .IsUnique();

            e.HasOne(x => x.Empresa)
                .WithMany(x => x.Comandas)
                .HasForeignKey(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.Mesa)
                .WithMany(x => x.Comandas)
                .HasForeignKey(x => x.IdMesa)
                .OnDelete(DeleteBehavior.Restrict);

            // Deleting the store customer keeps the comanda and clears IdClienteLoja.
            e.HasOne(x => x.ClienteLoja)
                .WithMany()
                .HasForeignKey(x => x.IdClienteLoja)
                .OnDelete(DeleteBehavior.SetNull);

            e.HasOne(x => x.UsuarioAbertura)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioAbertura)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioFechamento)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioFechamento)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
