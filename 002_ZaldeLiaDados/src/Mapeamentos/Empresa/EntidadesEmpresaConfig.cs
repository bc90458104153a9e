/*
 * Configures EF Core mappings for users and tables (`Mesa`). The user mapping assigns explicit
 * lowercase column names and an identity key. It also links each user to a company and, for
 * auditing, to the users who created and last altered it. Those audit links point back into the
 * same `usuario` table, and tables are removed with their company.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa
{
    public class UsuarioConfig : IEntityTypeConfiguration<Usuario>
    {
        public void Configure(EntityTypeBuilder<Usuario> e)
        {
            e.ToTable("usuario");
            e.HasKey(x => x.Id);

            e.Property(x => x.Id)
                .HasColumnName("id")
                .UseIdentityByDefaultColumn()
                .ValueGeneratedOnAdd();

            e.Property(x => x.IdEmpresa).HasColumnName("idempresa");
            e.Property(x => x.NomeUsuario).HasColumnName("nomeusuario");
            e.Property(x => x.Login).HasColumnName("login");
            e.Property(x => x.Senha).HasColumnName("senha");
            e.Property(x => x.Status).HasColumnName("status");
            e.Property(x => x.Tipo).HasColumnName("tipo");
            e.Property(x => x.DataCriacao).HasColumnName("datacriacao");
            e.Property(x => x.DataAlteracao).HasColumnName("dataalteracao");
            e.Property(x => x.IdUsuarioCriacao).HasColumnName("idusuariocriacao");
            e.Property(x => x.IdUsuarioAlteracao).HasColumnName("idusuarioalteracao");

            // No `OnDelete` is set, so EF's convention decides. A required `IdEmpresa` gives
            // cascade, and an optional one clears the key on tracked users.
            e.HasOne(u => u.EmpresaContratante)
                .WithMany() // Sem coleção de usuários na empresa
                .HasForeignKey(u => u.IdEmpresa);

            // These self-references are restricted, so a user cannot be deleted while other users
            // name them as creator or last editor. The inverse collections list those users.
            e.HasOne(u => u.UsuarioCriacao)
                .WithMany(u => u.CriadosPorEsteUsuario)
                .HasForeignKey(u => u.IdUsuarioCriacao)
                .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(u => u.UsuarioAlteracao)
                .WithMany(u => u.AlteradosPorEsteUsuario)
                .HasForeignKey(u => u.IdUsuarioAlteracao)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class MesaConfig : IEntityTypeConfiguration<Mesa>
    {
        public void Configure(EntityTypeBuilder<Mesa> e)
        {
            e.ToTable("mesa");
            e.HasKey(x => x.Id);

            // Tables cascade from their company, and the company exposes them through its `Mesas`
            // collection.
            e.HasOne(m => m.Empresa)
                .WithMany(emp => emp.Mesas)
                .HasForeignKey(m => m.IdEmpresa)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
