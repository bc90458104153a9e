/*
 * Configures with EF Core how two company-related entities map to the `cep_empresa` and
 * `empresa_slug` tables. Both link each row to a company with cascade delete, so deleting a
 * company also deletes its CEP rows and slugs. CEP rows also record their creating and altering
 * users, and those deletes are restricted.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Customizacao
{
    public class CepEmpresaConfig : IEntityTypeConfiguration<CepEmpresa>
    {
        public void Configure(EntityTypeBuilder<CepEmpresa> e)
        {
            e.ToTable("cep_empresa");
            e.HasKey(x => x.Id);

            e.Property(x => x.Cep)
                  .IsRequired()
                  .HasMaxLength(10);

            // A CEP can be stored for many companies but only once per company. Company 5 cannot
            // hold "01001-000" twice, but company 6 may also hold it.
            e.HasIndex(x => new { x.IdEmpresa, x.Cep })
                  .IsUnique();

            e.HasOne(x => x.Empresa)
                  .WithMany(x => x.CepsPermitidos)
                  .HasForeignKey(x => x.IdEmpresa)
                  .OnDelete(DeleteBehavior.Cascade);

            e.HasOne(x => x.UsuarioCriacao)
                  .WithMany()
                  .HasForeignKey(x => x.IdUsuarioCriacao)
                  .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioAlteracao)
                  .WithMany()
                  .HasForeignKey(x => x.IdUsuarioAlteracao)
                  .OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class EmpresaSlugConfig : IEntityTypeConfiguration<EmpresaSlug>
    {
        public void Configure(EntityTypeBuilder<EmpresaSlug> e)
        {
            e.ToTable("empresa_slug");
            e.HasKey(x => x.Id);

            e.Property(x => x.Slug)
                  .IsRequired();

            // The slug is unique across the whole table, not per company, so each slug resolves to
            // one company. A company may still own several slugs.
            e.HasIndex(x => x.Slug)
                  .IsUnique();

            e.HasOne(x => x.Empresa)
                  .WithMany()
                  .HasForeignKey(x => x.IdEmpresa)
                  .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
