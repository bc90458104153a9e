/*
 * Entity Framework Core migration for PostgreSQL that cleans up third-party product codes and then
 * enforces a named unique constraint on the company and code pair of public.produto. Up normalizes
 * the codes first and then adds the constraint, because that constraint checks the cleaned values.
 * Down drops the constraint and restores a partial unique index on the same columns.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250901002551_AddConstraintProdutoEmpresaCodigo")]
    public partial class AddConstraintProdutoEmpresaCodigo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Uppercases and trims codes so that, for example, ' ab' and 'AB' become the same
            // value. Null rows and rows already normalized are skipped. Two codes in one company
            // that become equal here make the later ADD CONSTRAINT fail.
            migrationBuilder.Sql(@"
UPDATE public.produto
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));
");

            // A partial index cannot back a constraint through USING INDEX, so it is dropped and a
            // new index is built. A full index is adopted and takes the constraint's name. Each
            // branch checks pg_constraint first, so a rerun does nothing.
            migrationBuilder.Sql(@"
DO $$
DECLARE
  idx_oid    oid;
  is_partial boolean;
BEGIN
  SELECT c.oid
    INTO idx_oid
  FROM pg_class c
  JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = 'public'
    AND c.relname = 'ux_produto_empresa_codigo';

  IF idx_oid IS NOT NULL THEN
    SELECT (indpred IS NOT NULL) INTO is_partial
    FROM pg_index
    WHERE indexrelid = idx_oid;

    IF is_partial THEN
      -- índice é parcial -> não pode virar constraint
      EXECUTE 'DROP INDEX public.ux_produto_empresa_codigo';
      -- cria constraint direto nas colunas (gera novo índice implícito)
      IF NOT EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conrelid = 'public.produto'::regclass
          AND conname  = 'uq_produto_empresa_codigo'
      ) THEN
        ALTER TABLE public.produto
          ADD CONSTRAINT uq_produto_empresa_codigo
          UNIQUE (idempresa, codigoterceiro);
      END IF;
    ELSE
      -- índice não é parcial -> pode usar USING INDEX
      IF NOT EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conrelid = 'public.produto'::regclass
          AND conname  = 'uq_produto_empresa_codigo'
      ) THEN
        ALTER TABLE public.produto
          ADD CONSTRAINT uq_produto_empresa_codigo
          UNIQUE USING INDEX ux_produto_empresa_codigo;
      END IF;
    END IF;

  ELSE
    -- índice não existe: cria diretamente o CONSTRAINT (gera índice novo)
    IF NOT EXISTS (
      SELECT 1 FROM pg_constraint
      WHERE conrelid = 'public.produto'::regclass
        AND conname  = 'uq_produto_empresa_codigo'
    ) THEN
      ALTER TABLE public.produto
        ADD CONSTRAINT uq_produto_empresa_codigo
        UNIQUE (idempresa, codigoterceiro);
    END IF;
  END IF;
END$$;
");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the constraint also removes its backing index, including an adopted one.
            migrationBuilder.Sql(@"
DO $$
BEGIN
  IF EXISTS (
    SELECT 1 FROM pg_constraint
    WHERE conrelid = 'public.produto'::regclass
      AND conname  = 'uq_produto_empresa_codigo'
  ) THEN
    ALTER TABLE public.produto
      DROP CONSTRAINT uq_produto_empresa_codigo;
  END IF;
END$$;
");

            // The restored index ignores null codes. The case and trim changes made in Up stay in
            // place.
            migrationBuilder.Sql(@"
DO $$
BEGIN
  IF NOT EXISTS (
    SELECT 1 FROM pg_indexes
    WHERE schemaname='public' AND indexname='ux_produto_empresa_codigo'
  ) THEN
    CREATE UNIQUE INDEX ux_produto_empresa_codigo
      ON public.produto (idempresa, codigoterceiro)
      WHERE codigoterceiro IS NOT NULL;
  END IF;
END$$;
");
        }
    }
}
