/*
 * Maps promotion rules, each of which belongs to one grupo_promocao.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoPromocaoRegraConfig : IEntityTypeConfiguration<GrupoPromocaoRegra>
{
    public void Configure(EntityTypeBuilder<GrupoPromocaoRegra> e)
    {
        e.ToTable("grupo_promocao_regra");
        e.HasKey(x => x.Id);

        // Allows one rule per promotion, weekday and size. Deleting a grupo cascades to its
        // promotion, and from there to these rules.
        e.HasIndex(r => new { r.IdGrupoPromocao, r.DiaSemana, r.IdTamanho })
            .IsUnique();

        e.HasOne(r => r.GrupoPromocao)
            .WithMany(p => p.Regras)
            .HasForeignKey(r => r.IdGrupoPromocao)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
