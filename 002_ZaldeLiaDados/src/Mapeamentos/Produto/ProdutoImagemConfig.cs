/*
 * Maps product images to produto_imagem. Each image belongs to its produto and records its company
 * and the user who created it.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class ProdutoImagemConfig : IEntityTypeConfiguration<ProdutoImagem>
{
    public void Configure(EntityTypeBuilder<ProdutoImagem> e)
    {
        e.ToTable("produto_imagem");

        e.HasKey(x => x.Id);

        // The cascade applies only when the produto row is actually deleted. Setting the
        // soft-delete flag on Produto leaves the images stored.
        e.HasOne(i => i.Produto)
            .WithMany(p => p.ProdutoImagems)
            .HasForeignKey(i => i.IdProduto)
            .OnDelete(DeleteBehavior.Cascade);

        e.HasOne(i => i.Empresa)
            .WithMany()
            .HasForeignKey(i => i.IdEmpresa);

        // A user who created images cannot be deleted while those image rows still exist.
        e.HasOne(i => i.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(i => i.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
