/*
 * An Entity Framework Core migration for PostgreSQL that makes third-party codes unique per
 * company among non-deleted products and groups, and makes group–division links unique per
 * company. Up redefines the delivery-fee check constraint and drops the plain per-company indexes.
 * It then soft-deletes duplicate active codes, trims the codes and builds the unique indexes, in
 * that order, so each index build finds no conflicting rows. Down drops the unique indexes,
 * recreates the plain ones and redefines the constraint again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250831142713_upsert_softdelete_indices")]
    public partial class upsert_softdelete_indices : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping before adding lets the constraint be redefined under the same name. For
            // tipo = 1 rows, cep must be null and either the min distance, max distance and fixed
            // fee are all set or the per-km fee is set. Rows of any other tipo pass unchecked.
            migrationBuilder.DropCheckConstraint("ck_taxa_entrega_por_km", "taxa_entrega_regra");

            migrationBuilder.AddCheckConstraint("ck_taxa_entrega_por_km", "taxa_entrega_regra", "\n                    (\n                        tipo = 1\n                        AND cep IS NULL\n                        AND (\n                              (distanciaminkm IS NOT NULL AND distanciamaxkm IS NOT NULL AND valortaxafixa IS NOT NULL)\n                           OR (valortaxaporkm IS NOT NULL)\n                        )\n                    )\n                    OR (tipo <> 1)\n                ");

            // The second argument true runs each statement outside the migration transaction. The
            // unique index builds below depend on this, because PostgreSQL rejects CREATE INDEX
            // CONCURRENTLY inside a transaction block.
            migrationBuilder.Sql("DROP INDEX IF EXISTS public.ix_produto_idempresa;", true);

            migrationBuilder.Sql("DROP INDEX IF EXISTS public.ix_grupo_idempresa;", true);

            // Keeps the newest active row per company and trimmed code, with missing datacriacao ranked last and
            // ties going to the lowest id. The other rows are soft-deleted so the unique index
            // below can build.
            migrationBuilder.Sql("\n                WITH ranked AS (\n                  SELECT id,\n                         ROW_NUMBER() OVER(\n                           PARTITION BY idempresa, BTRIM(codigoterceiro)\n                           ORDER BY datacriacao DESC NULLS LAST, id\n                         ) AS rn\n                  FROM produto\n                  WHERE NULLIF(BTRIM(codigoterceiro), '') IS NOT NULL\n                    AND excluido = FALSE\n                ),\n                dups AS (\n                  SELECT id FROM ranked WHERE rn > 1\n                )\n                UPDATE produto SET excluido = TRUE\n                WHERE id IN (SELECT id FROM dups)\n                  AND excluido = FALSE;\n            ", true);

            // This is the same ranking as for produto, applied to grupo. Blank and whitespace-only
            // codes are skipped because they become NULL below, and NULLs never collide in a
            // unique index.
            migrationBuilder.Sql("\n                WITH ranked AS (\n                  SELECT id,\n                         ROW_NUMBER() OVER(\n                           PARTITION BY idempresa, BTRIM(codigoterceiro)\n                           ORDER BY datacriacao DESC NULLS LAST, id\n                         ) AS rn\n                  FROM grupo\n                  WHERE NULLIF(BTRIM(codigoterceiro), '') IS NOT NULL\n                    AND excluido = FALSE\n                ),\n                dups AS (\n                  SELECT id FROM ranked WHERE rn > 1\n                )\n                UPDATE grupo SET excluido = TRUE\n                WHERE id IN (SELECT id FROM dups)\n                  AND excluido = FALSE;\n            ", true);

            // The duplicate pass runs first because it groups by BTRIM. For example, active codes
            // ' A1' and 'A1 ' in one company are ranked together and only one stays active. Both
            // become 'A1' here, so the index build does not hit a conflict.
            migrationBuilder.Sql("\n                UPDATE produto SET codigoterceiro = NULLIF(BTRIM(codigoterceiro), '')\n                WHERE codigoterceiro IS NOT NULL;\n            ", true);

            migrationBuilder.Sql("\n                UPDATE grupo SET codigoterceiro = NULLIF(BTRIM(codigoterceiro), '')\n                WHERE codigoterceiro IS NOT NULL;\n            ", true);

            // The index is partial on excluido = FALSE, so soft-deleted rows may repeat a code
            // that an active row uses.
            migrationBuilder.Sql("\n                CREATE UNIQUE INDEX CONCURRENTLY IF NOT EXISTS ux_produto_empresa_codigo\n                ON produto (idempresa, codigoterceiro)\n                WHERE excluido = FALSE;\n            ", true);

            migrationBuilder.Sql("\n                CREATE UNIQUE INDEX CONCURRENTLY IF NOT EXISTS ux_grupo_empresa_codigo\n                ON grupo (idempresa, codigoterceiro)\n                WHERE excluido = FALSE;\n            ", true);

            // Duplicate rows on these three columns are removed first, keeping the highest id, so
            // this build does not fail.
            migrationBuilder.Sql("\n                WITH ranked AS (\n                  SELECT id, ROW_NUMBER() OVER(PARTITION BY idempresa, idgrupo, iddivisao ORDER BY id DESC) AS rn\n                  FROM grupo_divisao\n                )\n                DELETE FROM grupo_divisao d\n                USING ranked r\n                WHERE d.id = r.id AND r.rn > 1;\n            ", true);
            // This index covers every row, deleted or not, so only the earlier hard delete on
            // grupo_divisao makes the build possible.
            migrationBuilder.Sql("\n                CREATE UNIQUE INDEX CONCURRENTLY IF NOT EXISTS ux_grupo_divisao_empresa\n                ON grupo_divisao (idempresa, idgrupo, iddivisao);\n            ", true);
        }

        /// <summary>
        /// Down only changes indexes and the constraint. Soft-deleted rows, hard-deleted
        /// grupo_divisao rows and trimmed codes stay as Up left them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("DROP INDEX IF EXISTS ux_produto_empresa_codigo;", true);

            migrationBuilder.Sql("DROP INDEX IF EXISTS ux_grupo_empresa_codigo;", true);

            migrationBuilder.Sql("DROP INDEX IF EXISTS ux_grupo_divisao_empresa;", true);

            // This runs outside a transaction for the same CONCURRENTLY reason as in Up.
            migrationBuilder.Sql("\n                CREATE INDEX CONCURRENTLY IF NOT EXISTS ix_produto_idempresa\n                ON produto (idempresa);\n            ", true);

            migrationBuilder.Sql("\n                CREATE INDEX CONCURRENTLY IF NOT EXISTS ix_grupo_idempresa\n                ON grupo (idempresa);\n            ", true);

            migrationBuilder.DropCheckConstraint("ck_taxa_entrega_por_km", "taxa_entrega_regra");

            // The conditions are the same as those set in Up.
            migrationBuilder.AddCheckConstraint("ck_taxa_entrega_por_km", "taxa_entrega_regra", "\n                    (\n                        tipo = 1\n                        AND cep IS NULL\n                        AND (\n                              (distanciaminkm IS NOT NULL AND distanciamaxkm IS NOT NULL AND valortaxafixa IS NOT NULL)\n                           OR (valortaxaporkm IS NOT NULL)  -- legado\n                        )\n                    )\n                    OR (tipo <> 1)\n                ");
        }
    }
}
