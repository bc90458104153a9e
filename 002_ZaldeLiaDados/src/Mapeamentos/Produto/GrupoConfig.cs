/*
 * Maps grupo rows to the "grupo" table, with codes unique per company, soft-deleted rows hidden
 * from queries, and links to company, usage type, audit users and a single promotion.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoConfig : IEntityTypeConfiguration<Grupo>
{
    public void Configure(EntityTypeBuilder<Grupo> e)
    {
        e.ToTable("grupo");

        // Soft-deleted rows stay in the table, so a deleted grupo still holds its CodigoTerceiro
        // within its company and blocks reusing it there.
        e.HasIndex(g => new { g.IdEmpresa, g.CodigoTerceiro })
            .IsUnique()
            .HasDatabaseName("ux_grupo_empresa_codigo");

        e.HasQueryFilter(g => !g.Excluido);

        e.HasOne(g => g.Empresa)
            .WithMany()
            .HasForeignKey(g => g.IdEmpresa);

        e.HasOne(g => g.TipoUso)
            .WithMany()
            .HasForeignKey(g => g.IdTipoUso);

        e.HasOne(g => g.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(g => g.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(g => g.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(g => g.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);

        // This is the same one-to-one relationship that GrupoPromocaoConfig declares, so both
        // sides must stay in agreement. Deleting a grupo removes its promotion row.
        e.HasOne(g => g.Promocao)
            .WithOne(p => p.Grupo)
            .HasForeignKey<GrupoPromocao>(p => p.IdGrupo)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
