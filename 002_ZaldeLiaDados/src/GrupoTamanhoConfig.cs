/*
 * Configures how EF Core maps GrupoTamanho, which links a Grupo to a Tamanho per company, to the
 * grupo_tamanho table, and sets the delete rules for both parent links.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

public class GrupoTamanhoConfig : IEntityTypeConfiguration<GrupoTamanho>
{
    public void Configure(EntityTypeBuilder<GrupoTamanho> e)
    {
        e.ToTable("grupo_tamanho");
        e.HasKey(x => x.Id);

        // The database rejects a second row with the same IdEmpresa, IdGrupo and IdTamanho.
        e.HasIndex(x => new { x.IdEmpresa, x.IdGrupo, x.IdTamanho })
            .IsUnique()
            .HasDatabaseName("uq_grupotamanho_emp_grupo_tam");

        // Soft-delete filter: exclude GrupoTamanho whose parent Grupo is excluded
        e.HasQueryFilter(x => !x.Grupo.Excluido);

        // Deleting a Grupo also deletes its GrupoTamanho rows.
        e.HasOne(gt => gt.Grupo)
            .WithMany(g => g.GrupoTamanhos)
            .HasForeignKey(gt => gt.IdGrupo)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict blocks deleting a Tamanho while any GrupoTamanho row still points to it.
        e.HasOne(gt => gt.Tamanho)
            .WithMany(t => t.GrupoTamanhos)
            .HasForeignKey(gt => gt.IdTamanho)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
