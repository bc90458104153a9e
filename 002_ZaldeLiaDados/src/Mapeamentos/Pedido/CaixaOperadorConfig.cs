/*
 * Maps operator cash registers, storing the opening, informed and calculated closing amounts as
 * two-decimal numerics that a check constraint keeps non-negative. A filtered unique index limits
 * each user to one register with status 1 per company, and a version column guards concurrent
 * updates. The company and the opening and closing users cannot be deleted while a register points
 * to them.
 */
using ZaldeLia.Entidades.Atendimento;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Pedido
{
    public class CaixaOperadorConfig : IEntityTypeConfiguration<CaixaOperador>
    {
        public void Configure(EntityTypeBuilder<CaixaOperador> e)
        {
            e.ToTable("caixas_operadores", t => t.HasCheckConstraint(
                "ck_caixas_operadores_valores",
                "valorinicial >= 0 AND valorfinalinformado >= 0 AND valorfinalcalculado >= 0"));

            e.HasKey(x => x.Id);

            e.Property(x => x.ValorInicial).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorFinalInformado).HasColumnType("numeric(12,2)");
            e.Property(x => x.ValorFinalCalculado).HasColumnType("numeric(12,2)");
            // EF adds the original Versao to the WHERE clause of updates and deletes and throws a
            // concurrency exception when no row matches. A value left at 0 on insert is omitted,
            // so the database stores 1.
            e.Property(x => x.Versao).HasDefaultValue(1).IsConcurrencyToken();

            e.HasIndex(x => new { x.IdEmpresa, x.IdUsuarioAbertura, x.Status })
                .HasDatabaseName("ix_caixas_operadores_empresa_usuario_status");

            // The unique rule holds only among rows whose status is 1, so the same company and
            // user pair may repeat freely in rows with any other status.
            e.HasIndex(x => new { x.IdEmpresa, x.IdUsuarioAbertura })
                .HasDatabaseName("ux_caixas_operadores_empresa_usuario_aberto")
                .HasFilter("status = 1")
                .IsUnique();

            e.HasOne(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.IdEmpresa)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioAbertura)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioAbertura)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioFechamento)
                .WithMany()
                .HasForeignKey(x => x.IdUsuarioFechamento)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
