/*
 * Maps grupo_extra_grupo, the link from a grupo_extra to the grupos it applies to, with one row
 * per extra and grupo pair.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoExtraGrupoConfig : IEntityTypeConfiguration<GrupoExtraGrupo>
{
    public void Configure(EntityTypeBuilder<GrupoExtraGrupo> e)
    {
        e.ToTable("grupo_extra_grupo");

        e.HasKey(x => x.Id);

        e.HasIndex(x => x.IdEmpresa);
        // IdEmpresa is not part of this unique key, so a pair such as extra 3 with grupo 7 can
        // exist only once across all companies. IdEmpresa has its own non-unique index.
        e.HasIndex(x => new { x.IdGrupoExtra, x.IdGrupo }).IsUnique();

        e.HasOne(x => x.GrupoExtra)
            .WithMany(ge => ge.GrupoExtraGrupos)
            .HasForeignKey(x => x.IdGrupoExtra)
            .OnDelete(DeleteBehavior.Cascade);

        // Deleting a grupo_extra removes its links. Deleting a grupo, or a company, that is still
        // linked here is refused.
        e.HasOne(x => x.Grupo)
            .WithMany(g => g.GrupoExtraGrupos)
            .HasForeignKey(x => x.IdGrupo)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(x => x.Empresa)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
