using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251104182715_Fix_MonitoramentoLocal_AK")]
    public partial class Fix_MonitoramentoLocal_AK : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ⚠️ Safe migration: uses IF EXISTS / NOT EXISTS to avoid breaking environments.

            migrationBuilder.Sql(@"
-- FKs possíveis (nomes anteriores/gerados automaticamente)
ALTER TABLE monitoramento_local_log DROP CONSTRAINT IF EXISTS fk_monitoramento_local_log_monitoramento_local_monitoramentolocalid;
ALTER TABLE monitoramento_local_log DROP CONSTRAINT IF EXISTS fk_monitoramento_local_log_monitoramento_local_id;
ALTER TABLE monitoramento_local_log DROP CONSTRAINT IF EXISTS fk_monitoramento_local_log_monitoramento_local_installid;
ALTER TABLE monitoramento_local_log DROP CONSTRAINT IF EXISTS monitoramento_local_log_monitoramento_local_id_fkey;
", suppressTransaction: false);

            // Índice antigo que ligava na coluna inexistente
            migrationBuilder.Sql(@"DROP INDEX IF EXISTS ix_monitoramento_local_log_monitoramentolocalid;", suppressTransaction: false);

            // Remoção segura da coluna (se já não existir, nada acontece)
            migrationBuilder.Sql(@"ALTER TABLE monitoramento_local_log DROP COLUMN IF EXISTS monitoramentolocalid;", suppressTransaction: false);

            // Drop do índice único (se existir). Ele vira a constraint AK abaixo
            migrationBuilder.Sql(@"DROP INDEX IF EXISTS ux_monitoramento_local_installid;", suppressTransaction: false);

            // Cria Alternate Key como constraint UNIQUE (se ainda não existir)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_constraint WHERE conname = 'ak_monitoramento_local_installid'
    ) THEN
        ALTER TABLE monitoramento_local
        ADD CONSTRAINT ak_monitoramento_local_installid UNIQUE (installid);
    END IF;
END $$;
", suppressTransaction: false);

            // Cria FK para suportar o Include(x => x.MonitoramentoLocal)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_constraint WHERE conname = 'fk_monitoramento_local_log_monitoramento_local_installid'
    ) THEN
        ALTER TABLE monitoramento_local_log
        ADD CONSTRAINT fk_monitoramento_local_log_monitoramento_local_installid
            FOREIGN KEY (installid)
            REFERENCES monitoramento_local(installid)
            ON DELETE CASCADE;
    END IF;
END $$;
", suppressTransaction: false);

            // Índice para otimizar consultas por InstallId e ordenação desc por CriadoEm
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_class c
        JOIN pg_namespace n ON n.oid = c.relnamespace
        WHERE c.relkind = 'i'
          AND c.relname = 'ix_monitoramento_local_log_install'
    ) THEN
        CREATE INDEX ix_monitoramento_local_log_install
            ON monitoramento_local_log (installid, criadoem DESC);
    END IF;
END $$;
", suppressTransaction: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverte de forma segura.

            // Remove a FK criada
            migrationBuilder.Sql(@"ALTER TABLE monitoramento_local_log DROP CONSTRAINT IF EXISTS fk_monitoramento_local_log_monitoramento_local_installid;", suppressTransaction: false);

            // Remove a AK criada (constraint UNIQUE)
            migrationBuilder.Sql(@"ALTER TABLE monitoramento_local DROP CONSTRAINT IF EXISTS ak_monitoramento_local_installid;", suppressTransaction: false);

            // Traz a coluna de volta para compatibilidade com o estado anterior
            migrationBuilder.Sql(@"ALTER TABLE monitoramento_local_log ADD COLUMN IF NOT EXISTS monitoramentolocalid uuid NULL;", suppressTransaction: false);

            // Índice antigo ligado à coluna adicionada no Down (se não existir)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_class c
        JOIN pg_namespace n ON n.oid = c.relnamespace
        WHERE c.relkind = 'i' AND c.relname = 'ix_monitoramento_local_log_monitoramentolocalid'
    ) THEN
        CREATE INDEX ix_monitoramento_local_log_monitoramentolocalid
            ON monitoramento_local_log (monitoramentolocalid);
    END IF;
END $$;
", suppressTransaction: false);

            // Único por installid (caso ele não exista após o drop/constraint)
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_class c
        JOIN pg_namespace n ON n.oid = c.relnamespace
        WHERE c.relkind = 'i' AND c.relname = 'ux_monitoramento_local_installid'
    ) THEN
        CREATE UNIQUE INDEX ux_monitoramento_local_installid ON monitoramento_local (installid);
    END IF;
END $$;
", suppressTransaction: false);

            // FK antiga ligando pela coluna removida no Up
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_constraint WHERE conname = 'fk_monitoramento_local_log_monitoramento_local_id'
    ) THEN
        ALTER TABLE monitoramento_local_log
        ADD CONSTRAINT fk_monitoramento_local_log_monitoramento_local_id
            FOREIGN KEY (monitoramentolocalid)
            REFERENCES monitoramento_local(id);
    END IF;
END $$;
", suppressTransaction: false);
        }
    }
}
