/*
 * Maps the combo group image table, which requires a file name, a path and a creation date. A
 * unique index on the company column allows at most one such row per company.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboGrupoImagemConfig : IEntityTypeConfiguration<ComboGrupoImagem>
{
    public void Configure(EntityTypeBuilder<ComboGrupoImagem> e)
    {
        e.ToTable("combo_grupo_imagem");
        e.HasKey(x => x.Id);

        e.Property(x => x.IdEmpresa)
            .HasColumnName("id_empresa");

        e.Property(x => x.NomeArquivo)
            .IsRequired();

        e.Property(x => x.CaminhoArquivo)
            .IsRequired();

        e.Property(x => x.DataCriacao)
            .IsRequired();

        // A second insert for the same company violates this index and fails, so replacing the
        // image means updating or deleting the existing row.
        e.HasIndex(x => x.IdEmpresa)
            .IsUnique()
            .HasDatabaseName("ux_combo_grupo_imagem_id_empresa");
    }
}
