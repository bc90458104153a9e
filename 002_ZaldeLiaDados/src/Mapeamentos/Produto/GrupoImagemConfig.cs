/*
 * Maps grupo images to grupo_imagem. Each image belongs to its grupo and records its company and
 * the user who created it.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoImagemConfig : IEntityTypeConfiguration<GrupoImagem>
{
    public void Configure(EntityTypeBuilder<GrupoImagem> e)
    {
        e.ToTable("grupo_imagem");

        e.HasKey(x => x.Id);

        // The cascade runs only when the grupo row is actually deleted. Setting its Excluido flag
        // is an update, so the images stay stored.
        e.HasOne(i => i.Grupo)
            .WithMany(g => g.GrupoImagems)
            .HasForeignKey(i => i.IdGrupo)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne(i => i.Empresa)
            .WithMany()
            .HasForeignKey(i => i.IdEmpresa);

        e.HasOne(i => i.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(i => i.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
