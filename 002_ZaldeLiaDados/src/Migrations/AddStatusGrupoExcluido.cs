/*
 * Adds a non-null boolean excluido column to the produto and grupo tables; Down drops both columns
 * again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddStatusGrupoExcluido : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills every existing row, so the NOT NULL column can be added to a
            // table that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "excluido",
                table: "produto",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "excluido",
                table: "grupo",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards stored flags; running Up again resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "excluido",
                table: "produto");

            migrationBuilder.DropColumn(
                name: "excluido",
                table: "grupo");
        }
    }
}
