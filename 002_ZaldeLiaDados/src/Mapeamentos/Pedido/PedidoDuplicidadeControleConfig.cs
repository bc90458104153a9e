/*
 * Maps duplicate-control rows to pedido_duplicidade_controle. Each row pairs a company with a
 * required address fingerprint and a required items fingerprint, both up to 64 characters. The
 * unique index makes the database reject a second row with the same three values. Deleting the
 * company cascades to its rows.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public sealed class PedidoDuplicidadeControleConfig : IEntityTypeConfiguration<PedidoDuplicidadeControle>
    {
        public void Configure(EntityTypeBuilder<PedidoDuplicidadeControle> e)
        {
            e.ToTable("pedido_duplicidade_controle");

            e.HasKey(x => x.Id);

            e.Property(x => x.FingerprintEndereco)
                .HasMaxLength(64)
                .IsRequired();

            e.Property(x => x.FingerprintItens)
                .HasMaxLength(64)
                .IsRequired();

            e.HasOne(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);

            e.HasIndex(x => new { x.IdEmpresa, x.FingerprintEndereco, x.FingerprintItens })
                .IsUnique();

            // Lets queries scan one company's rows ordered by expiry time.
            e.HasIndex(x => new { x.IdEmpresa, x.ExpiraEmUtc });
        }
    }
}
