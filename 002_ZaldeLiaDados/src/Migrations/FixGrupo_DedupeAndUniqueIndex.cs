/*
 * An Entity Framework Core migration for PostgreSQL that merges `grupo` rows sharing the same
 * company and third-party code, then settles the unique constraints on several tables. `Up` first
 * uppercases and trims `codigoterceiro`, because the merge groups on exact values and `' a'` would
 * otherwise stay apart from `'A'`. It then deletes duplicate rows in the link tables, repoints
 * every reference from the losing `grupo` rows to one survivor, and deletes the losers. Only after
 * that does it rebuild `ux_grupo_empresa_codigo` as a partial unique index, which would fail while
 * duplicates remained. Next it attaches named constraints to existing unique indexes when they are
 * not partial, and drops unbound `forma_pagamento` indexes. `Down` drops those constraints,
 * recreates some of the indexes as plain unique indexes, and removes the `grupo` index.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250831235919_FixGrupo_DedupeAndUniqueIndex")]
    public partial class FixGrupo_DedupeAndUniqueIndex : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // =====================================================================
            // (0) NORMALIZA os códigos antes de dedupar/mapear
            // =====================================================================
            migrationBuilder.Sql(@"
UPDATE public.grupo
   SET codigoterceiro = UPPER(TRIM(codigoterceiro))
 WHERE codigoterceiro IS NOT NULL
   AND codigoterceiro <> UPPER(TRIM(codigoterceiro));
");

            
            
            // =====================================================================
            // (1) DEDUPE em tabelas auxiliares ANTES de remapear
            // =====================================================================
            migrationBuilder.Sql(@"
-- grupo_extra_grupo(idgrupoextra, idgrupo)
WITH d AS (
  SELECT id, ROW_NUMBER() OVER (PARTITION BY idgrupoextra, idgrupo ORDER BY id DESC) rn
  FROM public.grupo_extra_grupo
)
DELETE FROM public.grupo_extra_grupo t USING d
WHERE t.id = d.id AND d.rn > 1;

-- grupo_tamanho(idgrupo, idtamanho)
WITH d AS (
  SELECT id, ROW_NUMBER() OVER (PARTITION BY idgrupo, idtamanho ORDER BY id DESC) rn
  FROM public.grupo_tamanho
)
DELETE FROM public.grupo_tamanho t USING d
WHERE t.id = d.id AND d.rn > 1;

-- grupo_divisao(idempresa, idgrupo, iddivisao)
WITH d AS (
  SELECT id, ROW_NUMBER() OVER (PARTITION BY idempresa, idgrupo, iddivisao ORDER BY id DESC) rn
  FROM public.grupo_divisao
)
DELETE FROM public.grupo_divisao t USING d
WHERE t.id = d.id AND d.rn > 1;
");

            // Builds a map from each losing `grupo` id to its survivor, which is the highest id
            // among rows with the same `idempresa` and `codigoterceiro`. Rows with a null code are
            // never mapped or deleted. For example, ids 3, 7 and 9 in company 1 with code `'A'`
            // give the pairs 3→9 and 7→9. `produto` and `grupo_imagem` are repointed directly.
            // Each link table takes three steps. First, it deletes loser rows whose key already
            // exists on the survivor. Second, among losers that map to the same survivor with the
            // same key, it keeps only the row with the highest id. Third, it updates the rest.
            // This order stops the update from creating duplicate keys. `grupo_promocao` keeps the
            // row with the highest `idgrupo`.
            migrationBuilder.Sql(@"
DROP TABLE IF EXISTS tmp_map_grupo;
CREATE TEMP TABLE tmp_map_grupo AS
SELECT g_old.id  AS old_id,
       g_keep.id AS keep_id
FROM public.grupo g_old
JOIN (
    SELECT idempresa, codigoterceiro, MAX(id) AS keep_id
    FROM public.grupo
    WHERE codigoterceiro IS NOT NULL
    GROUP BY idempresa, codigoterceiro
) k
  ON k.idempresa = g_old.idempresa
 AND k.codigoterceiro = g_old.codigoterceiro
JOIN public.grupo g_keep
  ON g_keep.id = k.keep_id
WHERE g_old.id <> k.keep_id;

-- produto.idgrupo
UPDATE public.produto p
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE p.idgrupo = m.old_id;

-- grupo_imagem.idgrupo
UPDATE public.grupo_imagem gi
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gi.idgrupo = m.old_id;

-- grupo_divisao: evita colisão e remapeia
DELETE FROM public.grupo_divisao gd
 USING tmp_map_grupo m
 WHERE gd.idgrupo = m.old_id
   AND EXISTS (
       SELECT 1 FROM public.grupo_divisao x
       WHERE x.idempresa = gd.idempresa
         AND x.idgrupo   = m.keep_id
         AND x.iddivisao = gd.iddivisao
   );

DELETE FROM public.grupo_divisao gd
 USING tmp_map_grupo m, tmp_map_grupo m2, public.grupo_divisao x
 WHERE gd.idgrupo = m.old_id
   AND x.idgrupo = m2.old_id
   AND m2.keep_id = m.keep_id
   AND x.idempresa = gd.idempresa
   AND x.iddivisao = gd.iddivisao
   AND x.id > gd.id;

UPDATE public.grupo_divisao gd
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gd.idgrupo = m.old_id;

-- grupo_tamanho: evita colisão e remapeia
DELETE FROM public.grupo_tamanho gt
 USING tmp_map_grupo m
 WHERE gt.idgrupo = m.old_id
   AND EXISTS (
       SELECT 1 FROM public.grupo_tamanho x
       WHERE x.idgrupo   = m.keep_id
         AND x.idtamanho = gt.idtamanho
   );

DELETE FROM public.grupo_tamanho gt
 USING tmp_map_grupo m, tmp_map_grupo m2, public.grupo_tamanho x
 WHERE gt.idgrupo = m.old_id
   AND x.idgrupo = m2.old_id
   AND m2.keep_id = m.keep_id
   AND x.idtamanho = gt.idtamanho
   AND x.id > gt.id;

UPDATE public.grupo_tamanho gt
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gt.idgrupo = m.old_id;

-- grupo_extra_grupo: evita colisão e remapeia
DELETE FROM public.grupo_extra_grupo ge
 USING tmp_map_grupo m
 WHERE ge.idgrupo = m.old_id
   AND EXISTS (
       SELECT 1 FROM public.grupo_extra_grupo x
       WHERE x.idgrupoextra = ge.idgrupoextra
         AND x.idgrupo      = m.keep_id
   );

DELETE FROM public.grupo_extra_grupo ge
 USING tmp_map_grupo m, tmp_map_grupo m2, public.grupo_extra_grupo x
 WHERE ge.idgrupo = m.old_id
   AND x.idgrupo = m2.old_id
   AND m2.keep_id = m.keep_id
   AND x.idgrupoextra = ge.idgrupoextra
   AND x.id > ge.id;

UPDATE public.grupo_extra_grupo ge
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE ge.idgrupo = m.old_id;

-- grupo_promocao (1:1)
DELETE FROM public.grupo_promocao gp
 USING tmp_map_grupo m
 WHERE gp.idgrupo = m.old_id
   AND EXISTS (SELECT 1 FROM public.grupo_promocao x WHERE x.idgrupo = m.keep_id);

DELETE FROM public.grupo_promocao gp
 USING tmp_map_grupo m, tmp_map_grupo m2, public.grupo_promocao x
 WHERE gp.idgrupo = m.old_id
   AND x.idgrupo = m2.old_id
   AND m2.keep_id = m.keep_id
   AND x.idgrupo > gp.idgrupo;

UPDATE public.grupo_promocao gp
   SET idgrupo = m.keep_id
  FROM tmp_map_grupo m
 WHERE gp.idgrupo = m.old_id
   AND NOT EXISTS (SELECT 1 FROM public.grupo_promocao x WHERE x.idgrupo = m.keep_id);

-- apaga grupos perdedores
DELETE FROM public.grupo g
 USING tmp_map_grupo m
 WHERE g.id = m.old_id;

DROP TABLE IF EXISTS tmp_map_grupo;
");


            
            
            // ==========================================================
            // (3) Recria ux_grupo_empresa_codigo como PARCIAL
            // ==========================================================
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_indexes
        WHERE schemaname = 'public' AND indexname = 'ux_grupo_empresa_codigo'
    ) THEN
        DROP INDEX public.ux_grupo_empresa_codigo;
    END IF;

    CREATE UNIQUE INDEX ux_grupo_empresa_codigo
        ON public.grupo (idempresa, codigoterceiro)
        WHERE codigoterceiro IS NOT NULL;
END $$;
");

          
            
            // (2) Cria a constraint nomeada (idempotente)
            migrationBuilder.Sql(@"
DO $$
DECLARE idx_is_partial boolean;
BEGIN
  SELECT (i.indpred IS NOT NULL) INTO idx_is_partial
  FROM pg_class c JOIN pg_index i ON i.indexrelid = c.oid
  WHERE c.relname = 'ux_grupo_empresa_codigo'
    AND c.relnamespace = 'public'::regnamespace;

  IF idx_is_partial IS NOT TRUE THEN
    IF NOT EXISTS (
      SELECT 1 FROM pg_constraint 
      WHERE conrelid = 'public.grupo'::regclass 
        AND conname = 'uq_grupo_empresa_codigo'
    ) THEN
      ALTER TABLE public.grupo
        ADD CONSTRAINT uq_grupo_empresa_codigo
        UNIQUE USING INDEX ux_grupo_empresa_codigo;
    END IF;
  ELSE
    RAISE NOTICE 'Pulando uq_grupo_empresa_codigo: índice parcial.';
  END IF;
END$$;
");
            
            
            // ---------------------------------------------------------
            // PRODUTO: (2) Cria a constraint nomeada (idempotente)
            // ---------------------------------------------------------
            migrationBuilder.Sql(@"
DO $$
DECLARE idx_is_partial boolean;
BEGIN
  SELECT (i.indpred IS NOT NULL) INTO idx_is_partial
  FROM pg_class c JOIN pg_index i ON i.indexrelid = c.oid
  WHERE c.relname = 'ux_produto_empresa_codigo'
    AND c.relnamespace = 'public'::regnamespace;

  IF idx_is_partial IS NOT TRUE THEN
    IF NOT EXISTS (
      SELECT 1 FROM pg_constraint 
      WHERE conrelid = 'public.produto'::regclass 
        AND conname = 'uq_produto_empresa_codigo'
    ) THEN
      ALTER TABLE public.produto
        ADD CONSTRAINT uq_produto_empresa_codigo
        UNIQUE USING INDEX ux_produto_empresa_codigo;
    END IF;
  ELSE
    RAISE NOTICE 'Pulando uq_produto_empresa_codigo: índice parcial.';
  END IF;
END$$;
");
            
            
            // ---------------------------------------------------------
            // EXTRA: (2) Cria a constraint nomeada (idempotente)
            // ---------------------------------------------------------
            migrationBuilder.Sql(@"
DO $$
DECLARE idx_is_partial boolean;
BEGIN
  SELECT (i.indpred IS NOT NULL) INTO idx_is_partial
  FROM pg_class c JOIN pg_index i ON i.indexrelid = c.oid
  WHERE c.relname = 'ux_extra_empresa_codigo'
    AND c.relnamespace = 'public'::regnamespace;

  IF idx_is_partial IS NOT TRUE THEN
    IF NOT EXISTS (
      SELECT 1 FROM pg_constraint 
      WHERE conrelid = 'public.extra'::regclass 
        AND conname = 'uq_extra_empresa_codigo'
    ) THEN
      ALTER TABLE public.extra
        ADD CONSTRAINT uq_extra_empresa_codigo
        UNIQUE USING INDEX ux_extra_empresa_codigo;
    END IF;
  ELSE
    RAISE NOTICE 'Pulando uq_extra_empresa_codigo: índice parcial.';
  END IF;
END$$;
");
            

            
            // ---------------------------------------------------------
            // FORMA PAGAMENTO
            // ---------------------------------------------------------
            migrationBuilder.Sql(@"
DO $$
DECLARE
  idx_oid oid;
  idx_is_partial boolean;
BEGIN
  -- pega o OID do índice, se existir
  SELECT to_regclass('public.ux_forma_pag_empresa_codigo') INTO idx_oid;

  IF NOT EXISTS (
    SELECT 1 FROM pg_constraint 
    WHERE conrelid = 'public.forma_pagamento'::regclass 
      AND conname  = 'uq_formapag_empresa_codigo'
  ) THEN
    IF idx_oid IS NOT NULL THEN
      -- verifica se é parcial (em PG16: indpred NOT NULL)
      SELECT (i.indpred IS NOT NULL) INTO idx_is_partial
      FROM pg_index i
      WHERE i.indexrelid = idx_oid;

      IF idx_is_partial IS NOT TRUE THEN
        EXECUTE 'ALTER TABLE public.forma_pagamento
                 ADD CONSTRAINT uq_formapag_empresa_codigo
                 UNIQUE USING INDEX ux_forma_pag_empresa_codigo';
      ELSE
        RAISE NOTICE 'Pulando attach via índice: ux_forma_pag_empresa_codigo é parcial. Criando UNIQUE (cols)...';
        ALTER TABLE public.forma_pagamento
          ADD CONSTRAINT uq_formapag_empresa_codigo
          UNIQUE (idempresa, codigoterceiro);
      END IF;
    ELSE
      -- índice não existe: cria constraint direto (o PG cria o índice único automaticamente)
      ALTER TABLE public.forma_pagamento
        ADD CONSTRAINT uq_formapag_empresa_codigo
        UNIQUE (idempresa, codigoterceiro);
    END IF;
  END IF;
END$$;
");
            
            // Attaches the named constraint only when it is absent. This block does not check
            // whether `ux_grupodivisao_empresa_grupo_divisao` exists or is partial, so that index
            // must already exist as a full unique index or the `ALTER` raises an error.
            migrationBuilder.Sql(@"
DO $$
BEGIN
  IF NOT EXISTS (
    SELECT 1 FROM pg_constraint 
    WHERE conrelid = 'public.grupo_divisao'::regclass 
      AND conname = 'uq_grupodivisao_emp_grupo_div'
  ) THEN
    ALTER TABLE public.grupo_divisao
      ADD CONSTRAINT uq_grupodivisao_emp_grupo_div
      UNIQUE USING INDEX ux_grupodivisao_empresa_grupo_divisao;
  END IF;
END$$;
");
            
            
            // =========================================================
            // (6) Remover índices auxiliares finais (apenas se ÓRFÃOS)
            // =========================================================
            migrationBuilder.Sql(@"
DO $$
DECLARE
  idx_oid oid;
  is_bound boolean;
BEGIN
  -- tenta pegar o OID do índice ux_forma_pag_empresa_codigo (pode não existir)
  SELECT to_regclass('public.ux_forma_pag_empresa_codigo') INTO idx_oid;

  IF idx_oid IS NOT NULL THEN
    -- está vinculado a algum constraint?
    SELECT EXISTS (
      SELECT 1 FROM pg_constraint WHERE conindid = idx_oid
    ) INTO is_bound;

    IF NOT is_bound THEN
      DROP INDEX IF EXISTS public.ux_forma_pag_empresa_codigo;
    END IF;
  END IF;

  -- idem para ix_forma_pagamento_idempresa_codigoterceiro
  SELECT to_regclass('public.ix_forma_pagamento_idempresa_codigoterceiro') INTO idx_oid;

  IF idx_oid IS NOT NULL THEN
    SELECT EXISTS (
      SELECT 1 FROM pg_constraint WHERE conindid = idx_oid
    ) INTO is_bound;

    IF NOT is_bound THEN
      DROP INDEX IF EXISTS public.ix_forma_pagamento_idempresa_codigoterceiro;
    END IF;
  END IF;
END $$;
");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Remove constraints caso existam
            migrationBuilder.Sql(@"
DO $$
BEGIN
  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid='public.grupo'::regclass AND conname='uq_grupo_empresa_codigo') THEN
    ALTER TABLE public.grupo DROP CONSTRAINT uq_grupo_empresa_codigo;
  END IF;
  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid='public.produto'::regclass AND conname='uq_produto_empresa_codigo') THEN
    ALTER TABLE public.produto DROP CONSTRAINT uq_produto_empresa_codigo;
    CREATE UNIQUE INDEX IF NOT EXISTS ux_produto_empresa_codigo
        ON public.produto (idempresa, codigoterceiro);
  END IF;
  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid='public.extra'::regclass AND conname='uq_extra_empresa_codigo') THEN
    ALTER TABLE public.extra DROP CONSTRAINT uq_extra_empresa_codigo;
    CREATE UNIQUE INDEX IF NOT EXISTS ux_extra_empresa_codigo
        ON public.extra (idempresa, codigoterceiro);
  END IF;
  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid='public.forma_pagamento'::regclass AND conname='uq_formapag_empresa_codigo') THEN
    ALTER TABLE public.forma_pagamento DROP CONSTRAINT uq_formapag_empresa_codigo;
  END IF;
  IF EXISTS (SELECT 1 FROM pg_constraint WHERE conrelid='public.grupo_divisao'::regclass AND conname='uq_grupodivisao_emp_grupo_div') THEN
    ALTER TABLE public.grupo_divisao DROP CONSTRAINT uq_grupodivisao_emp_grupo_div;
    CREATE UNIQUE INDEX IF NOT EXISTS ux_grupodivisao_empresa_grupo_divisao
        ON public.grupo_divisao (idempresa, idgrupo, iddivisao);
  END IF;
END $$;
");

          

            // Remove ux_grupo_empresa_codigo caso exista
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_indexes
        WHERE schemaname = 'public' AND indexname = 'ux_grupo_empresa_codigo'
    ) THEN
        DROP INDEX public.ux_grupo_empresa_codigo;
    END IF;
END $$;
");
        }
    }
}
