/*
 * Maps the addresses a company blocks to the table empresa_endereco_bloqueado, storing the street
 * and number as text, a fingerprint of up to 64 characters, and a link to a cached address.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa;

public sealed class EmpresaEnderecoBloqueadoConfig : IEntityTypeConfiguration<EmpresaEnderecoBloqueado>
{
    public void Configure(EntityTypeBuilder<EmpresaEnderecoBloqueado> e)
    {
        e.ToTable("empresa_endereco_bloqueado");
        e.HasKey(x => x.Id);

        e.Property(x => x.Endereco)
            .HasMaxLength(250)
            .IsRequired();

        e.Property(x => x.Numero)
            .HasMaxLength(30)
            .IsRequired();

        e.Property(x => x.FingerprintEndereco)
            .HasMaxLength(64);

        e.HasOne(x => x.Empresa)
            .WithMany(x => x.EnderecosBloqueados)
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict means a cached address that a block still references can't be deleted.
        e.HasOne(x => x.EnderecoCache)
            .WithMany()
            .HasForeignKey(x => x.EnderecoCacheId)
            .OnDelete(DeleteBehavior.Restrict);

        // These indexes are non-unique and lead with IdEmpresa, so they serve lookups of one
        // company's blocks by active state, by cached address or by fingerprint.
        e.HasIndex(x => new { x.IdEmpresa, x.Ativo });
        e.HasIndex(x => new { x.IdEmpresa, x.EnderecoCacheId });
        e.HasIndex(x => new { x.IdEmpresa, x.FingerprintEndereco });
    }
}
