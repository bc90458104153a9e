/*
 * Maps the Cliente entity onto the "cliente" table with EF Core fluent configuration. It sets
 * database defaults for the three money columns and the active flag, and adds indexes that all
 * start with IdEmpresa, so lookups stay scoped to one company. It also declares a filtered unique
 * CPF index and two foreign keys with different delete rules.
 */
using ZaldeLia.Dados.Extensions;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Cliente;

public class ClienteConfig : IEntityTypeConfiguration<Entidades.Cliente.Cliente>
{
    public void Configure(EntityTypeBuilder<Entidades.Cliente.Cliente> e)
    {
        e.ToTable("cliente");

        e.HasKey(x => x.Id);

        // EF Core leaves a property out of the INSERT when it holds its CLR default, and 0m is
        // that default, so a zero value is filled in by the database.
        e.Property(x => x.ValorMaximoFiado)
            .HasDefaultValue(0m);

        e.Property(x => x.ValorFiadoEmAberto)
            .HasDefaultValue(0m);

        e.Property(x => x.ValorTotalComprado)
            .HasDefaultValue(0m);

        e.Property(x => x.Ativo)
            .HasDefaultValue(true);

        e.HasIndex(x => x.IdEmpresa)
            .HasDatabaseName("ix_cliente_idempresa");

        e.HasIndex(x => new { x.IdEmpresa, x.Nome })
            .HasDatabaseName("ix_cliente_idempresa_nome");

        e.HasIndex(x => new { x.IdEmpresa, x.Telefone })
            .HasDatabaseName("ix_cliente_idempresa_telefone");

        // CPF is unique only within a company, and only for non-empty values, so any number of
        // clients may have a null or empty CPF. The filter is raw SQL, so "cpf" must match the
        // real column name.
        e.HasIndex(x => new { x.IdEmpresa, x.Cpf })
            .HasDatabaseName("ux_cliente_idempresa_cpf")
            .IsUnique()
            .HasFilter("cpf IS NOT NULL AND cpf <> ''");

        e.HasIndex(x => x.EnderecoCacheId)
            .HasDatabaseName("ix_cliente_endereco_cache_id");

        // With Restrict, a company that still has clients cannot be deleted.
        e.HasOne(x => x.Empresa)
            .WithMany(x => x.Clientes)
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);

        // Deleting the cached address clears EnderecoCacheId on its clients instead of deleting
        // them; the address has no back-navigation.
        e.HasOne(x => x.EnderecoCache)
            .WithMany()
            .HasForeignKey(x => x.EnderecoCacheId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
