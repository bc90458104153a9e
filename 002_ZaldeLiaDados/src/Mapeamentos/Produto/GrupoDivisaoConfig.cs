/*
 * Maps the grupo_divisao link table, which ties a grupo to a divisao within a company and allows
 * each such triple only once.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoDivisaoConfig : IEntityTypeConfiguration<GrupoDivisao>
{
    public void Configure(EntityTypeBuilder<GrupoDivisao> e)
    {
        e.ToTable("grupo_divisao");

        e.HasKey(x => x.Id);

        e.HasIndex(gd => new { gd.IdEmpresa, gd.IdGrupo, gd.IdDivisao })
            .IsUnique()
            .HasDatabaseName("ux_grupo_divisao_empresa");

        // Deleting a divisao deletes its links. A grupo cannot be deleted while any link here
        // still references it.
        e.HasOne(i => i.Divisao)
            .WithMany(i => i.GrupoDivisoes)
            .HasForeignKey(i => i.IdDivisao)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne(i => i.Grupo)
            .WithMany(i => i.GrupoDivisoes)
            .HasForeignKey(i => i.IdGrupo)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
