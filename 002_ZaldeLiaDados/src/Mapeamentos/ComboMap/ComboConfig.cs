/*
 * Maps combos to the combo table, bounding the sizes of name, description and fixed price, and
 * ties each row to a contracting company with no navigation property, so deleting the company
 * deletes its combos.
 */
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.ComboMap;

public class ComboConfig : IEntityTypeConfiguration<Combo>
{
    public void Configure(EntityTypeBuilder<Combo> e)
    {
        e.ToTable("combo");
        e.HasKey(x => x.Id);

        e.Property(x => x.Nome).IsRequired().HasMaxLength(150);
        e.Property(x => x.Descricao).HasMaxLength(500);
        e.Property(x => x.TipoValor).IsRequired();
        // numeric(10,2) holds at most eight integer digits and two decimals, so the largest value
        // is 99999999.99.
        e.Property(x => x.PrecoFixo).HasColumnType("numeric(10,2)");
        e.Property(x => x.Ativo).IsRequired();

        e.HasOne<EmpresaContratante>()
            .WithMany()
            .HasForeignKey(x => x.IdEmpresa)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
