/*
 * EF Core migration that swaps the PostgreSQL check constraint ck_taxa_entrega_por_km on
 * taxa_entrega_regra for a looser version in Up, and restores the stricter one in Down. Each
 * direction first drops the constraint if present, then re-adds it only when both distance columns
 * exist. Every statement checks the catalog before acting, so a rerun does nothing instead of
 * failing.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250830183903_TaxaPorKMDistancia")]
    public partial class TaxaPorKMDistancia : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The drop must run before the add, because the add step skips itself when a
            // constraint with this name already exists, which would keep the old rule in place.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1
        FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra DROP CONSTRAINT ck_taxa_entrega_por_km;
    END IF;
END
$$;
", suppressTransaction: false);
            // For tipo 1 with cep null, the new rule also accepts rows with only valortaxaporkm
            // set. For example, distanciaminkm null and valortaxaporkm 2.5 now passes. Other tipo
            // values are not restricted. If either distance column is missing, no constraint is
            // created at all.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    -- só cria se as colunas de faixa existirem e a constraint ainda não existir
    IF EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_schema='public' AND table_name='taxa_entrega_regra' AND column_name='distanciaminkm'
    ) AND EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_schema='public' AND table_name='taxa_entrega_regra' AND column_name='distanciamaxkm'
    ) AND NOT EXISTS (
        SELECT 1
        FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra
        ADD CONSTRAINT ck_taxa_entrega_por_km
        CHECK (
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
    END IF;
END
$$;
", suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1
        FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra DROP CONSTRAINT ck_taxa_entrega_por_km;
    END IF;
END
$$;
", suppressTransaction: false);
            // PostgreSQL checks existing rows when this constraint is added. Any tipo 1 row that
            // relies only on valortaxaporkm, like the example in Up, makes this step raise an
            // error.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_schema='public' AND table_name='taxa_entrega_regra' AND column_name='distanciaminkm'
    ) AND EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_schema='public' AND table_name='taxa_entrega_regra' AND column_name='distanciamaxkm'
    ) AND NOT EXISTS (
        SELECT 1
        FROM pg_constraint
        WHERE conname = 'ck_taxa_entrega_por_km'
          AND conrelid = 'public.taxa_entrega_regra'::regclass
    ) THEN
        ALTER TABLE public.taxa_entrega_regra
        ADD CONSTRAINT ck_taxa_entrega_por_km
        CHECK (
            ( tipo = 1
              AND cep IS NULL
              AND distanciaminkm IS NOT NULL
              AND distanciamaxkm IS NOT NULL
              AND valortaxafixa IS NOT NULL
            )
            OR (tipo <> 1)
        );
    END IF;
END
$$;
", suppressTransaction: false);
        }
    }
}
