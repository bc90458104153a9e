/*
 * Adds seven columns, two to the PostgreSQL table tamanho and five to grupo_tamanho, as an EF Core
 * migration written in raw SQL, and removes them again on rollback. Up runs one ALTER TABLE
 * statement per column, each guarded with IF NOT EXISTS. Down drops the same seven columns, each
 * guarded with IF EXISTS. The Npgsql metadata import is not used by any statement here.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class addImportarJsonAjustes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF NOT EXISTS turns each statement into a no-op where the column is already present,
            // so Up can run on databases whose schema differs.
            migrationBuilder.Sql(@"
                ALTER TABLE tamanho
                ADD COLUMN IF NOT EXISTS codigoterceiro text;
            ");
            // The DEFAULT is what lets a NOT NULL column be added to a table that already has
            // rows, since each existing row receives false.
            migrationBuilder.Sql(@"
                ALTER TABLE tamanho
                ADD COLUMN IF NOT EXISTS excluido boolean NOT NULL DEFAULT false;
            ");
            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                ADD COLUMN IF NOT EXISTS dataalteracao timestamp with time zone NULL;
            ");
            // Existing rows receive this fixed timestamp as their creation date, because NOT NULL
            // needs some value for them.
            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                ADD COLUMN IF NOT EXISTS datacriacao timestamp with time zone NOT NULL
                DEFAULT '0001-01-01T00:00:00Z';
            ");
            // Existing rows get 0 here and in idusuariocriacao below, while the nullable
            // alteration columns are left null.
            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                ADD COLUMN IF NOT EXISTS idempresa integer NOT NULL DEFAULT 0;
            ");
            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                ADD COLUMN IF NOT EXISTS idusuarioalteracao integer NULL;
            ");
            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                ADD COLUMN IF NOT EXISTS idusuariocriacao integer NOT NULL DEFAULT 0;
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets Down succeed even where a column was never added, and any data stored
            // in the dropped columns is lost.
            migrationBuilder.Sql(@"
                ALTER TABLE tamanho
                DROP COLUMN IF EXISTS codigoterceiro;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE tamanho
                DROP COLUMN IF EXISTS excluido;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                DROP COLUMN IF EXISTS dataalteracao;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                DROP COLUMN IF EXISTS datacriacao;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                DROP COLUMN IF EXISTS idempresa;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                DROP COLUMN IF EXISTS idusuarioalteracao;
            ");

            migrationBuilder.Sql(@"
                ALTER TABLE grupo_tamanho
                DROP COLUMN IF EXISTS idusuariocriacao;
            ");
        }

    }
}
