/*
 * Maps ClienteLoja, an online-store customer identified by an external login provider, onto
 * "cliente_loja". It sets length limits and required columns, explicit PostgreSQL timestamp
 * columns, and the customer's ties to its company and its orders. Unlike Cliente, these rows are
 * deleted along with their company. Their orders survive a customer's deletion with the link
 * cleared.
 */
using ZaldeLia.Dados.Extensions;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Cliente;

public class ClienteLojaConfig : IEntityTypeConfiguration<ClienteLoja>
{
    public void Configure(EntityTypeBuilder<ClienteLoja> e)
    {
        e.ToTable("cliente_loja");

        e.HasKey(x => x.Id);

        e.Property(x => x.Nome)
            .IsRequired()
            .HasMaxLength(150);

        e.Property(x => x.Email)
            .IsRequired()
            .HasMaxLength(150);

        e.Property(x => x.Telefone)
            .HasMaxLength(30);

        e.Property(x => x.FotoUrl)
            .HasMaxLength(500);

        // The default "Google" is the same literal ClienteLojaRepositorio.BuscarPorGoogleAsync
        // filters on, so changing one without the other makes those lookups miss. A null value on
        // insert is left for the database to fill.
        e.Property(x => x.ProvedorLogin)
            .IsRequired()
            .HasMaxLength(50)
            .HasDefaultValue("Google");

        e.Property(x => x.ProvedorUsuarioId)
            .IsRequired()
            .HasMaxLength(200);

        e.Property(x => x.Status)
            .IsRequired()
            .HasDefaultValue(true);

        // "timestamp with time zone" is PostgreSQL's timestamptz. The lower-case names are set
        // explicitly here.
        e.Property(x => x.DataCriacao)
            .HasColumnType("timestamp with time zone")
            .HasColumnName("datacriacao");

        e.Property(x => x.DataUltimoLogin)
            .HasColumnType("timestamp with time zone")
            .HasColumnName("dataultimologin");

        // Cascade means deleting a company deletes all of its store customers.
        e.HasOne(x => x.Empresa)
            .WithMany(x => x.ClientesLoja)
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // SetNull keeps the orders when a store customer is deleted and only clears IdClienteLoja,
        // so that column has to accept null.
        e.HasMany(x => x.Pedidos)
            .WithOne(x => x.ClienteLoja)
            .HasForeignKey(x => x.IdClienteLoja)
            .OnDelete(DeleteBehavior.SetNull);

        // One account per provider user in each company; the same provider user may hold separate
        // accounts in different companies. This key makes the Google lookup return at most one
        // row.
        e.HasIndex(x => new { x.IdEmpresa, x.ProvedorLogin, x.ProvedorUsuarioId })
            .IsUnique();

        // Not unique, so the same e-mail can appear on several rows, for example once per
        // provider.
        e.HasIndex(x => new { x.IdEmpresa, x.Email });
    }
}
