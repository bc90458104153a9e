/*
 * Maps grupo_extra_tamanho, which links a grupo_extra to the tamanhos it offers, with one row per
 * extra and size pair.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoExtraTamanhoConfig : IEntityTypeConfiguration<GrupoExtraTamanho>
{
    public void Configure(EntityTypeBuilder<GrupoExtraTamanho> e)
    {
        e.ToTable("grupo_extra_tamanho");

        e.HasKey(x => x.Id);

        e.HasIndex(x => x.IdEmpresa);
        // IdEmpresa is outside this key, so each extra and size pair is unique across all
        // companies.
        e.HasIndex(x => new { x.IdGrupoExtra, x.IdTamanho }).IsUnique();

        // Deleting a grupo_extra deletes its size rows. A tamanho or empresa referenced here
        // cannot be deleted until these rows are gone.
        e.HasOne(x => x.GrupoExtra)
            .WithMany(ge => ge.GrupoExtraTamanhos)
            .HasForeignKey(x => x.IdGrupoExtra)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne(x => x.Tamanho)
            .WithMany(t => t.GrupoExtraTamanhos)
            .HasForeignKey(x => x.IdTamanho)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.Empresa)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
