/*
 * Maps a combo's image file and its links to a company, a combo and the user who created it. The
 * one-to-one with Combo and the unique index on IdCombo allow at most one image per combo, and the
 * image is deleted when either its company or its combo is deleted.
 */
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboImagemConfig : IEntityTypeConfiguration<ComboImagem>
{
    public void Configure(EntityTypeBuilder<ComboImagem> e)
    {
        e.ToTable("combo_imagem");
        e.HasKey(x => x.Id);

        e.Property(x => x.NomeArquivo)
            .IsRequired();

        e.Property(x => x.CaminhoArquivo)
            .IsRequired();

        e.Property(x => x.DataCriacao)
            .IsRequired();

        e.Property(x => x.IdCombo)
            .HasColumnName("id_combo");

        e.HasOne(x => x.Empresa)
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);

        // The foreign key lives on ComboImagem, which makes it the dependent side of the
        // one-to-one with Combo.Imagem.
        e.HasOne(x => x.Combo)
            .WithOne(x => x.Imagem)
            .HasForeignKey<ComboImagem>(x => x.IdCombo)
            .OnDelete(DeleteBehavior.Cascade)
            .HasConstraintName("fk_combo_imagem_combo_id_combo");

        // Restrict blocks deleting a user while image rows still record that user as their
        // creator.
        e.HasOne(x => x.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(x => x.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasIndex(x => x.IdCombo)
            .IsUnique()
            .HasDatabaseName("ux_combo_imagem_id_combo");
    }
}
