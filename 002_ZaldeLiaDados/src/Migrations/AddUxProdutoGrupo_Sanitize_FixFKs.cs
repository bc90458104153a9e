using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250831233023_AddUxProdutoGrupo_Sanitize_FixFKs")]
    public partial class AddUxProdutoGrupo_Sanitize_FixFKs : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Remove índice antigo (caso exista) que estava dando conflito
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1
        FROM pg_indexes
        WHERE schemaname = 'public'
          AND indexname  = 'ix_grupo_extra_grupo_idgrupoextra_idgrupo'
    ) THEN
        DROP INDEX public.ix_grupo_extra_grupo_idgrupoextra_idgrupo;
    END IF;
END $$;
");

            // Normalização de códigos
            migrationBuilder.Sql(@"
-- PRODUTO / GRUPO -> UPPER(TRIM)
UPDATE produto
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));

UPDATE grupo
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));
");

            // Mapa de duplicados de PRODUTO e remapeamento de FKs dependentes
            migrationBuilder.Sql(@"
-- Mapeia duplicados de PRODUTO (mesma empresa+codigo); keep_id = maior id
DROP TABLE IF EXISTS tmp_map_produto;
CREATE TEMP TABLE tmp_map_produto AS
SELECT p_old.id AS old_id,
       p_keep.id AS keep_id
FROM produto p_old
JOIN (
    SELECT idempresa, codigoterceiro, MAX(id) AS keep_id
    FROM produto
    WHERE codigoterceiro IS NOT NULL
    GROUP BY idempresa, codigoterceiro
) k
  ON k.idempresa = p_old.idempresa
 AND k.codigoterceiro = p_old.codigoterceiro
JOIN produto p_keep
  ON p_keep.id = k.keep_id
WHERE p_old.id <> k.keep_id;

-- Remapeia filhos que apontam para produtos perdedores
UPDATE pedido_item_produto pip
   SET idproduto = m.keep_id
  FROM tmp_map_produto m
 WHERE pip.idproduto = m.old_id;

UPDATE produto_imagem pi
   SET idproduto = m.keep_id
  FROM tmp_map_produto m
 WHERE pi.idproduto = m.old_id;

UPDATE produto_tamanho pt
   SET idproduto = m.keep_id
  FROM tmp_map_produto m
 WHERE pt.idproduto = m.old_id;

-- produto_promocao (1:1) — remove perdedora se já houver para o keep
DELETE FROM produto_promocao pp
 USING tmp_map_produto m
 WHERE pp.idproduto = m.old_id
   AND EXISTS (SELECT 1 FROM produto_promocao x WHERE x.idproduto = m.keep_id
                  OR (x.idproduto IN (SELECT m2.old_id FROM tmp_map_produto m2 WHERE m2.keep_id = m.keep_id)
                      AND x.idproduto > pp.idproduto));

UPDATE produto_promocao pp
   SET idproduto = m.keep_id
  FROM tmp_map_produto m
 WHERE pp.idproduto = m.old_id
   AND NOT EXISTS (SELECT 1 FROM produto_promocao x WHERE x.idproduto = m.keep_id);

-- Apaga produtos perdedores
DELETE FROM produto p
 USING tmp_map_produto m
 WHERE p.id = m.old_id;

DROP TABLE IF EXISTS tmp_map_produto;
");

            // Mapa de duplicados de GRUPO e remapeamento de FKs dependentes
            migrationBuilder.Sql(@"
-- Mapeia duplicados de GRUPO
DROP TABLE IF EXISTS tmp_map_grupo;
CREATE TEMP TABLE tmp_map_grupo AS
SELECT g_old.id AS old_id,
       g_keep.id AS keep_id
FROM grupo g_old
JOIN (
    SELECT idempresa, codigoterceiro, MAX(id) AS keep_id
    FROM grupo
    WHERE codigoterceiro IS NOT NULL
    GROUP BY idempresa, codigoterceiro
) k
  ON k.idempresa = g_old.idempresa
 AND k.codigoterceiro = g_old.codigoterceiro
JOIN grupo g_keep
  ON g_keep.id = k.keep_id
WHERE g_old.id <> k.keep_id;

-- Dedup inicial das tabelas com unique
WITH d AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idgrupoextra, idgrupo ORDER BY id DESC) rn
    FROM grupo_extra_grupo
)
DELETE FROM grupo_extra_grupo g
USING d
WHERE g.id = d.id AND d.rn > 1;

WITH d AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idgrupo, idtamanho ORDER BY id DESC) rn
    FROM grupo_tamanho
)
DELETE FROM grupo_tamanho gt
USING d
WHERE gt.id = d.id AND d.rn > 1;

WITH d AS (
    SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, idgrupo, iddivisao ORDER BY id DESC) rn
    FROM grupo_divisao
)
DELETE FROM grupo_divisao gd
USING d
WHERE gd.id = d.id AND d.rn > 1;

-- produto.idgrupo
UPDATE produto p
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE p.idgrupo = m.old_id;

-- grupo_imagem.idgrupo
UPDATE grupo_imagem gi
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gi.idgrupo = m.old_id;

-- grupo_divisao.idgrupo (unique por empresa/grupo/divisao)
DELETE FROM grupo_divisao gd
 USING tmp_map_grupo m
 WHERE gd.idgrupo = m.old_id
   AND EXISTS (
       SELECT 1 FROM grupo_divisao x
        WHERE x.idempresa = gd.idempresa
          AND (x.idgrupo = m.keep_id
               OR (x.idgrupo IN (SELECT m2.old_id FROM tmp_map_grupo m2 WHERE m2.keep_id = m.keep_id)
                   AND x.id > gd.id))
          AND x.iddivisao = gd.iddivisao
   );

UPDATE grupo_divisao gd
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gd.idgrupo = m.old_id;

-- grupo_tamanho.idgrupo (unique por grupo/tamanho)
DELETE FROM grupo_tamanho gt
 USING tmp_map_grupo m
 WHERE gt.idgrupo = m.old_id
   AND EXISTS (
       SELECT 1 FROM grupo_tamanho x
        WHERE (x.idgrupo = m.keep_id
               OR (x.idgrupo IN (SELECT m2.old_id FROM tmp_map_grupo m2 WHERE m2.keep_id = m.keep_id)
                   AND x.id > gt.id))
          AND x.idtamanho = gt.idtamanho
   );

UPDATE grupo_tamanho gt
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gt.idgrupo = m.old_id;

-- ===== grupo_extra_grupo.idgrupo (unique por idgrupoextra/idgrupo) =====

-- 1) apaga linhas que colidiriam após o remapeamento
DELETE FROM grupo_extra_grupo ge_old
USING tmp_map_grupo m
WHERE ge_old.idgrupo = m.old_id
  AND EXISTS (
       SELECT 1
       FROM grupo_extra_grupo ge_keep
       WHERE ge_keep.idgrupoextra = ge_old.idgrupoextra
         AND ge_keep.idgrupo      = m.keep_id
  );

-- 2) atualiza apenas as linhas que NÃO vão colidir
UPDATE grupo_extra_grupo ge
SET idgrupo = m.keep_id
FROM tmp_map_grupo m
WHERE ge.idgrupo = m.old_id
  AND NOT EXISTS (
       SELECT 1
       FROM grupo_extra_grupo z
       WHERE z.id <> ge.id
         AND z.idgrupoextra = ge.idgrupoextra
         AND z.idgrupo      = m.keep_id
  );

-- 3) dedup final (seguro)
WITH d AS (
   SELECT id,
          ROW_NUMBER() OVER (PARTITION BY idgrupoextra, idgrupo ORDER BY id DESC) rn
   FROM grupo_extra_grupo
)
DELETE FROM grupo_extra_grupo g
USING d
WHERE g.id = d.id AND d.rn > 1;

-- grupo_promocao.idgrupo (1:1)
DELETE FROM grupo_promocao gp
 USING tmp_map_grupo m
 WHERE gp.idgrupo = m.old_id
   AND EXISTS (SELECT 1 FROM grupo_promocao x WHERE x.idgrupo = m.keep_id
                  OR (x.idgrupo IN (SELECT m2.old_id FROM tmp_map_grupo m2 WHERE m2.keep_id = m.keep_id)
                      AND x.idgrupo > gp.idgrupo));

UPDATE grupo_promocao gp
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gp.idgrupo = m.old_id
   AND NOT EXISTS (SELECT 1 FROM grupo_promocao x WHERE x.idgrupo = m.keep_id);

-- Apaga grupos perdedores
DELETE FROM grupo g
 USING tmp_map_grupo m
 WHERE g.id = m.old_id;

DROP TABLE IF EXISTS tmp_map_grupo;
");

            // Recria UNIQUEs necessários
            migrationBuilder.Sql(@"
DO $$
BEGIN
    -- (Re)cria a unique de grupo_extra_grupo depois da limpeza/remapeamento
    IF NOT EXISTS (
        SELECT 1
        FROM pg_indexes
        WHERE schemaname = 'public'
          AND indexname  = 'ix_grupo_extra_grupo_idgrupoextra_idgrupo'
    ) THEN
        CREATE UNIQUE INDEX ix_grupo_extra_grupo_idgrupoextra_idgrupo
            ON grupo_extra_grupo (idgrupoextra, idgrupo);
    END IF;

    -- Demais uniques que seus upserts precisam
    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_produto_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_produto_empresa_codigo ON produto (idempresa, codigoterceiro);
    END IF;

    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_grupo_empresa_codigo ON grupo (idempresa, codigoterceiro);
    END IF;

    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupodivisao_empresa_grupo_divisao'
    ) THEN
        CREATE UNIQUE INDEX ux_grupodivisao_empresa_grupo_divisao ON grupo_divisao (idempresa, idgrupo, iddivisao);
    END IF;

    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_extra_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_extra_empresa_codigo ON extra (idempresa, codigoterceiro);
    END IF;

    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupoextra_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_grupoextra_empresa_codigo ON grupo_extra (idempresa, codigoterceiro);
    END IF;

    IF NOT EXISTS (
        SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_formapag_empresa_codigo'
    ) THEN
        CREATE UNIQUE INDEX ux_formapag_empresa_codigo ON forma_pagamento (idempresa, codigoterceiro);
    END IF;
END $$;
");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // mantém down seguro removendo as uniques criadas
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ix_grupo_extra_grupo_idgrupoextra_idgrupo') THEN
        DROP INDEX ix_grupo_extra_grupo_idgrupoextra_idgrupo;
    END IF;

    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_produto_empresa_codigo') THEN
        DROP INDEX ux_produto_empresa_codigo;
    END IF;
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupo_empresa_codigo') THEN
        DROP INDEX ux_grupo_empresa_codigo;
    END IF;
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupodivisao_empresa_grupo_divisao') THEN
        DROP INDEX ux_grupodivisao_empresa_grupo_divisao;
    END IF;
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_extra_empresa_codigo') THEN
        DROP INDEX ux_extra_empresa_codigo;
    END IF;
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_grupoextra_empresa_codigo') THEN
        DROP INDEX ux_grupoextra_empresa_codigo;
    END IF;
    IF EXISTS (SELECT 1 FROM pg_indexes WHERE schemaname='public' AND indexname='ux_formapag_empresa_codigo') THEN
        DROP INDEX ux_formapag_empresa_codigo;
    END IF;
END $$;
");
        }
    }
}
