/*
 * Maps discount coupons to table cupom_desconto keyed by Id; the unique index lets a code repeat
 * across companies but never within one.
 */
using ZaldeLia.Entidades.Pedido;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Financeiro;

public class CupomDescontoConfig : IEntityTypeConfiguration<CupomDesconto>
{
    public void Configure(EntityTypeBuilder<CupomDesconto> e)
    {
        e.ToTable("cupom_desconto");
        e.HasKey(x => x.Id);

        e.HasIndex(x => new { x.IdEmpresa, x.Codigo })
            .IsUnique();
    }
}
