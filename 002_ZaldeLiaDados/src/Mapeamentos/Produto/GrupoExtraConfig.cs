/*
 * Maps grupo_extra rows to their table with an explicit key, a company link, and the users who
 * created and last changed each row.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Produto;

public class GrupoExtraConfig : IEntityTypeConfiguration<GrupoExtra>
{
    public void Configure(EntityTypeBuilder<GrupoExtra> e)
    {
        e.ToTable("grupo_extra");

        e.HasKey(x => x.Id);

        e.HasOne(ge => ge.Empresa)
            .WithMany()
            .HasForeignKey(ge => ge.IdEmpresa);

        // Restrict makes deleting a user fail while any grupo_extra still names that user as
        // creator or editor.
        e.HasOne(ge => ge.UsuarioCriacao)
            .WithMany()
            .HasForeignKey(ge => ge.IdUsuarioCriacao)
            .OnDelete(DeleteBehavior.Restrict);

        e.HasOne(ge => ge.UsuarioAlteracao)
            .WithMany()
            .HasForeignKey(ge => ge.IdUsuarioAlteracao)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
