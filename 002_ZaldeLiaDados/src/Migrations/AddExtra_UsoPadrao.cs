/*
 * Adds a required boolean flag usopadrao to the extra table, then builds a partial unique index so
 * that, for each idempresa and idgrupoextra pair, at most one row with excluido false can have the
 * flag true. Down reverses both steps in the opposite order.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250910003342_AddExtra_UsoPadrao")]
    public partial class AddExtra_UsoPadrao : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default gives every existing row a value for the non-nullable column, and
            // it leaves no duplicates for the unique index to reject when it is created.
            migrationBuilder.AddColumn<bool>(
               name: "usopadrao",
               table: "extra",
               type: "boolean",
               nullable: false,
               defaultValue: false);

            // The pg_indexes check skips creation if the index already exists. Two live rows in
            // the same company and group with the flag true conflict, but a row with excluido true
            // is ignored.
            migrationBuilder.Sql(@"
                DO $$
                BEGIN
                    IF NOT EXISTS (
                        SELECT 1
                        FROM pg_indexes
                        WHERE schemaname = 'public'
                          AND indexname = 'ux_extra_usopadrao_por_grupo'
                    ) THEN
                        CREATE UNIQUE INDEX ux_extra_usopadrao_por_grupo
                            ON public.extra (idempresa, idgrupoextra)
                            WHERE usopadrao = true AND excluido = false;
                    END IF;
                END
                $$;
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The existence check lets this run even when the index is missing.
            migrationBuilder.Sql(@"
                DO $$
                BEGIN
                    IF EXISTS (
                        SELECT 1
                        FROM pg_indexes
                        WHERE schemaname = 'public'
                          AND indexname = 'ux_extra_usopadrao_por_grupo'
                    ) THEN
                        DROP INDEX public.ux_extra_usopadrao_por_grupo;
                    END IF;
                END
                $$;
            ");

            // Dropping the column discards every stored flag value.
            migrationBuilder.DropColumn(
                name: "usopadrao",
                table: "extra");
        }
    }
}
