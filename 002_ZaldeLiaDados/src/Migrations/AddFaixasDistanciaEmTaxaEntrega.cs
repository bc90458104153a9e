/*
 * Applies an Entity Framework Core migration to PostgreSQL through raw SQL on
 * public.taxa_entrega_regra. Up adds two distance-range columns in km, indexes them after
 * idempresa, and swaps the ck_taxa_entrega_por_km check for one that accepts those ranges. Down
 * removes the same objects in reverse order. Most steps are guarded by existence checks against
 * pg_indexes, pg_constraint or IF EXISTS clauses.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250830184836_AddFaixasDistanciaEmTaxaEntrega")]
    public partial class AddFaixasDistanciaEmTaxaEntrega : Migration
    {
        /// <summary>
        /// The old constraint is dropped before the new one is added, so the unguarded ADD
        /// CONSTRAINT does not collide with an existing name. PostgreSQL checks the new rule
        /// against existing rows: a row with tipo 1, cep null, distanciaminkm 0, distanciamaxkm 5
        /// and valortaxafixa 8.00 passes, while one with tipo 1 and only distanciaminkm set, and no
        /// valortaxaporkm, makes the migration fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // 1) Novas colunas (faixas em KM)
            migrationBuilder.Sql(@"
ALTER TABLE public.taxa_entrega_regra
  ADD COLUMN IF NOT EXISTS distanciaminkm numeric(8,2),
  ADD COLUMN IF NOT EXISTS distanciamaxkm numeric(8,2);
");

            // 2) Índice
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes 
        WHERE schemaname = 'public' 
          AND tablename = 'taxa_entrega_regra' 
          AND indexname = 'ix_taxa_entrega_faixa'
    ) THEN
        CREATE INDEX ix_taxa_entrega_faixa
            ON public.taxa_entrega_regra (idempresa, distanciaminkm, distanciamaxkm);
    END IF;
END
$$;
");

            // 3) Drop constraint antiga (se existir)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra DROP CONSTRAINT ck_taxa_entrega_por_km;
    END IF;
END
$$;
");

            // 4) Nova constraint
            migrationBuilder.Sql(@"
ALTER TABLE public.taxa_entrega_regra
  ADD CONSTRAINT ck_taxa_entrega_por_km CHECK (
    (
      tipo = 1
      AND cep IS NULL
      AND (
            (distanciaminkm IS NOT NULL AND distanciamaxkm IS NOT NULL AND valortaxafixa IS NOT NULL)
         OR (valortaxaporkm IS NOT NULL) -- legado
      )
    )
    OR (tipo <> 1)
  );
");
        }

        /// <summary>
        /// The constraint and index that reference the range columns are removed before the columns
        /// themselves are dropped. Dropping the columns discards any range values already stored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverter constraint nova
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra DROP CONSTRAINT ck_taxa_entrega_por_km;
    END IF;
END
$$;
");

            // Drop índice
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_indexes 
        WHERE schemaname = 'public' 
          AND tablename = 'taxa_entrega_regra' 
          AND indexname = 'ix_taxa_entrega_faixa'
    ) THEN
        DROP INDEX public.ix_taxa_entrega_faixa;
    END IF;
END
$$;
");

            // Dropar colunas
            migrationBuilder.Sql(@"
ALTER TABLE public.taxa_entrega_regra
  DROP COLUMN IF EXISTS distanciaminkm,
  DROP COLUMN IF EXISTS distanciamaxkm;
");
        }
    }
}
