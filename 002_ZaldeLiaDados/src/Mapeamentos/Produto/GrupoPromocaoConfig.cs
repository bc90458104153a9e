/*
 * Maps the promotion that a grupo owns one to one. It is keyed by its own Id and reached through
 * IdGrupo.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoPromocaoConfig : IEntityTypeConfiguration<GrupoPromocao>
{
    public void Configure(EntityTypeBuilder<GrupoPromocao> e)
    {
        e.ToTable("grupo_promocao");
        e.HasKey(x => x.Id);

        // Allows at most one promotion per grupo. This mirrors the relationship that GrupoConfig
        // also declares.
        e.HasIndex(p => p.IdGrupo)
         .IsUnique();

        e.HasOne(gp => gp.Grupo)
         .WithOne(g => g.Promocao)
         .HasForeignKey<GrupoPromocao>(gp => gp.IdGrupo)
         .OnDelete(DeleteBehavior.Cascade);
    }
}
