/*
 * Adds a nullable integer column named quantidademinima to both the grupo_extra_produto and
 * grupo_extra tables, and drops both columns again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZaldeLia.Dados.Context;
#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260813014818_AdicionarQuantidadeMinimaGrupoExtra")]
    /// <inheritdoc />
    public partial class AdicionarQuantidadeMinimaGrupoExtra : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table need no default value and simply get null in
            // the new column.
            migrationBuilder.AddColumn<int>(
                name: "quantidademinima",
                table: "grupo_extra_produto",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "quantidademinima",
                table: "grupo_extra",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the columns in the same order Up added them, and any values
            // stored in them are lost.
            migrationBuilder.DropColumn(
                name: "quantidademinima",
                table: "grupo_extra_produto");

            migrationBuilder.DropColumn(
                name: "quantidademinima",
                table: "grupo_extra");
        }
    }
}
