/*
 * Maps receipt templates to `empresa_template_comprovante`, naming every column explicitly in
 * lowercase. Unlike the other company tables, the link to the company uses `Restrict`. A company
 * that still has templates cannot be deleted until they are removed. The editor content is stored
 * as `jsonb`, and an optional HTML preview sits beside it.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ZaldeLia.Dados.Mapeamentos.Empresa
{
    public class EmpresaTemplateComprovanteConfig : IEntityTypeConfiguration<EmpresaTemplateComprovante>
    {
        public void Configure(EntityTypeBuilder<EmpresaTemplateComprovante> e)
        {
            e.ToTable("empresa_template_comprovante");
            e.HasKey(x => x.Id);

            // An identity "by default" column generates the id on insert but still accepts an
            // explicit value if one is supplied.
            e.Property(x => x.Id)
             .HasColumnName("id")
             .UseIdentityByDefaultColumn()
             .ValueGeneratedOnAdd();

            e.Property(x => x.IdEmpresa)
             .HasColumnName("idempresa")
             .IsRequired();

            e.Property(x => x.Nome)
             .HasColumnName("nome")
             .HasMaxLength(120)
             .IsRequired();

            e.Property(x => x.LarguraMm)
             .HasColumnName("larguramm")
             .IsRequired();

            e.Property(x => x.Status)
             .HasColumnName("status")
             .IsRequired();

            e.Property(x => x.Ativo)
             .HasColumnName("ativo")
             .IsRequired();

            // The `jsonb` type makes PostgreSQL store the content as parsed JSON. A value that is
            // not valid JSON is rejected when the row is written.
            e.Property(x => x.ConteudoDelta)
             .HasColumnName("conteudodelta")
             .HasColumnType("jsonb")
             .IsRequired();

            e.Property(x => x.HtmlPreview)
             .HasColumnName("htmlpreview");

            e.Property(x => x.DataCriacao)
             .HasColumnName("datacriacao")
             .IsRequired();

            e.Property(x => x.DataAlteracao)
             .HasColumnName("dataalteracao");

            e.Property(x => x.IdUsuarioCriacao)
             .HasColumnName("idusuariocriacao");

            e.Property(x => x.IdUsuarioAlteracao)
             .HasColumnName("idusuarioalteracao");

            // Relacionamentos
            e.HasOne(x => x.EmpresaContratante)
             .WithMany()
             .HasForeignKey(x => x.IdEmpresa)
             .OnDelete(DeleteBehavior.Restrict);

            // The audit user ids are nullable columns here. The restrict rule blocks deleting a
            // user only while some template still references them.
            e.HasOne(x => x.UsuarioCriacao)
             .WithMany()
             .HasForeignKey(x => x.IdUsuarioCriacao)
             .OnDelete(DeleteBehavior.Restrict);

            e.HasOne(x => x.UsuarioAlteracao)
             .WithMany()
             .HasForeignKey(x => x.IdUsuarioAlteracao)
             .OnDelete(DeleteBehavior.Restrict);

            // Índices úteis
            e.HasIndex(x => x.IdEmpresa).HasDatabaseName("ixtemplatecomprovanteidempresa");
            // Neither index is unique, so a company can keep any number of templates, active or
            // not. The pair supports listing one company's active templates.
            e.HasIndex(x => new { x.IdEmpresa, x.Ativo }).HasDatabaseName("ixtemplatecomprovanteempresaativo");
        }
    }
}
