/*
 * Maps AtendimentoSemanal to the atendimento_semanal table and links each row one-to-one to its
 * Empresa, so deleting the company also deletes the row.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa
{
    public class AtendimentoSemanalConfig : IEntityTypeConfiguration<AtendimentoSemanal>
    {
        public void Configure(EntityTypeBuilder<AtendimentoSemanal> e)
        {
            e.ToTable("atendimento_semanal");

            e.HasKey(x => x.Id);

            // IdEmpresa on this side holds the foreign key, and EF Core makes it unique for a
            // one-to-one relationship.
            e.HasOne(a => a.Empresa)
                .WithOne(empresa => empresa.AtendimentoSemanal)
                .HasForeignKey<AtendimentoSemanal>(a => a.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
