/*
 * Maps API integration settings to `empresa_integracao_api`, with each row belonging to one
 * company. Deleting the company cascades to its integrations. Deleting a creating or altering user
 * is blocked while rows still point to them. The database fills `Ativo` and `DataCriacao` when an
 * insert leaves them to it.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa
{
    public class EmpresaIntegracaoApiConfig : IEntityTypeConfiguration<EmpresaIntegracaoApi>
    {
        public void Configure(EntityTypeBuilder<EmpresaIntegracaoApi> e)
        {
            e.ToTable("empresa_integracao_api");
            e.HasKey(x => x.Id);

            e.Property(x => x.Provedor)
              .IsRequired()
              .HasMaxLength(60);

            e.Property(x => x.Nome)
              .HasMaxLength(120);

            e.Property(x => x.Ativo)
              .IsRequired()
              .HasDefaultValue(true);

            e.Property(x => x.ClientId)
              .HasMaxLength(300);

            e.Property(x => x.BaseUrl)
              .HasMaxLength(300);

            e.Property(x => x.DataCriacao)
              .IsRequired()
              .HasDefaultValueSql("now()");

            // The plain index serves lookups by company alone. The unique pair below allows only
            // one integration per provider for each company, so adding a second row for the same
            // company and provider fails.
            e.HasIndex(x => x.IdEmpresa);
            e.HasIndex(x => new { x.IdEmpresa, x.Provedor })
              .IsUnique();

            e.HasOne(x => x.Empresa)
             .WithMany(emp => emp.IntegracoesApi)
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
}
