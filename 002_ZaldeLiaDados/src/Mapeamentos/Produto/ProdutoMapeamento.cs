/*
 * Maps the product, promotion, size, division, extra and fractioning entities to their snake_case
 * tables, with one configuration class per entity. A product has at most one promotion, and that
 * promotion owns per-day, per-size rules. Sizes link to products, divisions and extras through
 * join rows scoped by IdEmpresa. The delete behaviours set the order deletes must follow. Removing
 * a product or a promotion cascades downward. Under a Restrict link, a size, division, user or
 * company stays undeletable while rows still reference it.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Mapeamentos.Produto
{
    public class ProdutoPromocaoConfig : IEntityTypeConfiguration<ProdutoPromocao>
    {
        public void Configure(EntityTypeBuilder<ProdutoPromocao> e)
        {
            e.ToTable("produto_promocao");

            e.HasKey(x => x.Id);

            // This is one-to-one with Produto, with the foreign key on ProdutoPromocao. Deleting
            // the product deletes its promotion, and through the rule mapping below, its rules
            // too.
            e.HasOne(p => p.Produto)
             .WithOne(pp => pp.Promocao)
             .HasForeignKey<ProdutoPromocao>(pp => pp.IdProduto)
             .OnDelete(DeleteBehavior.Cascade);

            // This unique index keeps a product to a single promotion row. A second insert with
            // the same IdProduto fails on save.
            e.HasIndex(p => p.IdProduto).IsUnique();
        }
    }

    public class ProdutoPromocaoRegraConfig : IEntityTypeConfiguration<ProdutoPromocaoRegra>
    {
        public void Configure(EntityTypeBuilder<ProdutoPromocaoRegra> e)
        {
            e.ToTable("produto_promocao_regra");

            e.HasKey(x => x.Id);

            // This allows one rule per promotion, weekday and size. A second rule with the same
            // three values fails on save, while one that differs only in IdTamanho is accepted.
            e.HasIndex(r => new { r.IdProdutoPromocao, r.DiaSemana, r.IdTamanho }).IsUnique();

            e.HasOne(r => r.ProdutoPromocao)
             .WithMany(p => p.Regras)
             .HasForeignKey(r => r.IdProdutoPromocao)
             .OnDelete(DeleteBehavior.Cascade);
        }
    }

    public class ProdutoTamanhoConfig : IEntityTypeConfiguration<ProdutoTamanho>
    {
        public void Configure(EntityTypeBuilder<ProdutoTamanho> e)
        {
            e.ToTable("produto_tamanho");

            // A product lists a given size once per company. A repeat of the same IdEmpresa,
            // IdProduto and IdTamanho fails on save.
            e.HasIndex(x => new { x.IdEmpresa, x.IdProduto, x.IdTamanho })
             .IsUnique()
             .HasDatabaseName("uq_produtotamanho_emp_prod_tam");

            e.HasOne(pt => pt.Produto)
             .WithMany(p => p.ProdutoTamanhos)
             .HasForeignKey(pt => pt.IdProduto)
             .OnDelete(DeleteBehavior.Cascade);

            // Restrict means a Tamanho that is still linked to a product cannot be deleted until
            // its ProdutoTamanho rows are removed. Deleting the product removes those rows by
            // cascade.
            e.HasOne(pt => pt.Tamanho)
             .WithMany(t => t.ProdutoTamanhos)
             .HasForeignKey(pt => pt.IdTamanho)
             .OnDelete(DeleteBehavior.Restrict);

            e.HasOne<EmpresaContratante>(pt => pt.Empresa)
             .WithMany()
             .HasForeignKey(pt => pt.IdEmpresa)
             .OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class TamanhoConfig : IEntityTypeConfiguration<Tamanho>
    {
        public void Configure(EntityTypeBuilder<Tamanho> e)
        {
            e.ToTable("tamanho");

            // CodigoTerceiro is unique only within a company, so the same code may appear under
            // different IdEmpresa values.
            e.HasIndex(x => new { x.IdEmpresa, x.CodigoTerceiro })
             .IsUnique()
             .HasDatabaseName("uq_tamanho_empresa_codigo");

            e.HasOne<EmpresaContratante>(t => t.Empresa)
             .WithMany()
             .HasForeignKey(t => t.IdEmpresa)
             .OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class TamanhoDivisaoConfig : IEntityTypeConfiguration<TamanhoDivisao>
    {
        public void Configure(EntityTypeBuilder<TamanhoDivisao> e)
        {
            e.ToTable("tamanho_divisao");

            e.HasKey(x => x.Id);

            // Deleting a Tamanho cascades to its division links. Restrict on Divisao blocks
            // deleting a division that any size still uses.
            e.HasOne(td => td.Tamanho)
             .WithMany(t => t.TamanhoDivisoes)
             .HasForeignKey(td => td.IdTamanho)
             .OnDelete(DeleteBehavior.Cascade);

            e.HasOne(td => td.Divisao)
             .WithMany(d => d.TamanhoDivisoes)
             .HasForeignKey(td => td.IdDivisao)
             .OnDelete(DeleteBehavior.Restrict);

            e.HasOne<EmpresaContratante>(td => td.Empresa)
             .WithMany()
             .HasForeignKey(td => td.IdEmpresa)
             .OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class TipoUsoConfig : IEntityTypeConfiguration<TipoUso>
    {
        public void Configure(EntityTypeBuilder<TipoUso> e)
        {
            e.ToTable("tipo_uso");
            // Only the table and key are set here; the Divisoes collection is configured from the
            // Divisao side.
            e.HasKey(x => x.Id);
        }
    }

    // Divisao, Extra, ExtraTamanho and FracionamentoRegra as the migrations' model snapshot maps
    // them: snake_case tables, their Id* columns as foreign keys, unique codes per company.
    public class DivisaoConfig : IEntityTypeConfiguration<Divisao>
    {
        public void Configure(EntityTypeBuilder<Divisao> e)
        {
            e.ToTable("divisao");
            e.HasOne(x => x.Empresa).WithMany().HasForeignKey(x => x.IdEmpresa);
            // No OnDelete is given for either link, so EF Core's convention applies. That means
            // cascade when the foreign key is required and client-side set-null when it is
            // optional.
            e.HasOne(x => x.TipoUso).WithMany(t => t.Divisoes).HasForeignKey(x => x.IdTipoUso);
        }
    }

    public class ExtraConfig : IEntityTypeConfiguration<Extra>
    {
        public void Configure(EntityTypeBuilder<Extra> e)
        {
            e.ToTable("extra");
            e.HasIndex(x => new { x.IdEmpresa, x.CodigoTerceiro }).IsUnique().HasDatabaseName("uq_extra_empresa_codigo");
            // The migration that added usopadrao gave it this default, which the import's INSERT relies on.
            e.Property(x => x.UsoPadrao).HasDefaultValue(false);
            e.HasOne(x => x.Empresa).WithMany().HasForeignKey(x => x.IdEmpresa);
            e.HasOne(x => x.GrupoExtra).WithMany().HasForeignKey(x => x.IdGrupoExtra);
            // Both user links are Restrict, so a user referenced by IdUsuarioCriacao or
            // IdUsuarioAlteracao cannot be deleted while that Extra exists.
            e.HasOne(x => x.UsuarioCriacao).WithMany().HasForeignKey(x => x.IdUsuarioCriacao).OnDelete(DeleteBehavior.Restrict);
            e.HasOne(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.IdUsuarioAlteracao).OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class ExtraTamanhoConfig : IEntityTypeConfiguration<ExtraTamanho>
    {
        public void Configure(EntityTypeBuilder<ExtraTamanho> e)
        {
            e.ToTable("extra_tamanho");
            // An extra has at most one row per size. The Extra link keeps the convention delete
            // behaviour, while Tamanho and company are Restrict.
            e.HasIndex(x => new { x.IdExtra, x.IdTamanho }).IsUnique();
            e.HasOne(x => x.Empresa).WithMany().HasForeignKey(x => x.IdEmpresa).OnDelete(DeleteBehavior.Restrict);
            e.HasOne(x => x.Extra).WithMany(x => x.ExtraTamanhos).HasForeignKey(x => x.IdExtra);
            e.HasOne(x => x.Tamanho).WithMany(t => t.ExtraTamanhos).HasForeignKey(x => x.IdTamanho).OnDelete(DeleteBehavior.Restrict);
        }
    }

    public class FracionamentoRegraConfig : IEntityTypeConfiguration<FracionamentoRegra>
    {
        public void Configure(EntityTypeBuilder<FracionamentoRegra> e)
        {
            e.ToTable("fracionamento_regra");
            // The index is unique per company, fractioning code and division code. Unlike the
            // other company-scoped unique indexes here, it keeps EF Core's default index name.
            e.HasIndex(x => new { x.IdEmpresa, x.CodigoFraciona, x.CodigoDivisao }).IsUnique();
            e.HasOne(x => x.Empresa).WithMany().HasForeignKey(x => x.IdEmpresa);
        }
    }
}
