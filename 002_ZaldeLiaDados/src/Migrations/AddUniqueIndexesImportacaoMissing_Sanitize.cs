using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250831224917_AddUniqueIndexesImportacaoMissing_Sanitize")]
    public partial class AddUniqueIndexesImportacaoMissing_Sanitize : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ===========================
            // 1) Sanitização preventiva
            // ===========================
            // Normaliza codigoterceiro para evitar duplicidades por case/espacos
            migrationBuilder.Sql(@"
UPDATE extra
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));

UPDATE grupo_extra
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));

UPDATE forma_pagamento
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));
", suppressTransaction: false);

            // Remove duplicados mantendo o registro com MAIOR id (mais recente)
            migrationBuilder.Sql(@"
WITH ranked AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, codigoterceiro ORDER BY id DESC) rn
      FROM extra
     WHERE codigoterceiro IS NOT NULL
)
DELETE FROM extra e
USING ranked r
WHERE e.id = r.id AND r.rn > 1;

WITH ranked AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, codigoterceiro ORDER BY id DESC) rn
      FROM grupo_extra
     WHERE codigoterceiro IS NOT NULL
)
DELETE FROM grupo_extra g
USING ranked r
WHERE g.id = r.id AND r.rn > 1;

WITH ranked AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, codigoterceiro ORDER BY id DESC) rn
      FROM forma_pagamento
     WHERE codigoterceiro IS NOT NULL
)
DELETE FROM forma_pagamento f
USING ranked r
WHERE f.id = r.id AND r.rn > 1;

WITH ranked AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, idgrupo, iddivisao ORDER BY id DESC) rn
      FROM grupo_divisao
     WHERE idempresa IS NOT NULL AND idgrupo IS NOT NULL AND iddivisao IS NOT NULL
)
DELETE FROM grupo_divisao d
USING ranked r
WHERE d.id = r.id AND r.rn > 1;
", suppressTransaction: false);

            // ============================
            // 2) Índices únicos (idempotente)
            // ============================
            migrationBuilder.Sql(@"
DO $$
BEGIN
    -- EXTRA (idempresa, codigoterceiro)
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_extra_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_extra_empresa_codigo
            ON extra (idempresa, codigoterceiro);
    END IF;

    -- GRUPO_EXTRA (idempresa, codigoterceiro)
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_extra_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_grupo_extra_empresa_codigo
            ON grupo_extra (idempresa, codigoterceiro);
    END IF;

    -- FORMA_PAGAMENTO (idempresa, codigoterceiro)
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_forma_pag_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_forma_pag_empresa_codigo
            ON forma_pagamento (idempresa, codigoterceiro);
    END IF;

    -- GRUPO_DIVISAO (idempresa, idgrupo, iddivisao)
    -- Nome alinhado ao DbContext: ux_grupo_divisao_empresa
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_divisao_empresa'
    ) THEN
        CREATE UNIQUE INDEX ux_grupo_divisao_empresa
            ON grupo_divisao (idempresa, idgrupo, iddivisao);
    END IF;
END $$;
", suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Remove índices únicos adicionados nesta migração (mantendo dados existentes)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_extra_empresa_codigo') THEN
        DROP INDEX ux_extra_empresa_codigo;
    END IF;

    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_extra_empresa_codigo') THEN
        DROP INDEX ux_grupo_extra_empresa_codigo;
    END IF;

    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_forma_pag_empresa_codigo') THEN
        DROP INDEX ux_forma_pag_empresa_codigo;
    END IF;

    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_divisao_empresa') THEN
        DROP INDEX ux_grupo_divisao_empresa;
    END IF;
END $$;
", suppressTransaction: false);
        }
    }
}
