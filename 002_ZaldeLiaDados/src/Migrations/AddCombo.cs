/*
 * Adds a nullable integer column TempoPreparoMin to the Cardapio.tabx_produto table, and Down
 * removes it. The attributes tie this migration to ZaldeLiaDbContext and give it the identifier it
 * is tracked under.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251203003932_AddCombo")]
    public partial class AddCombo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing product rows get null and no default value
            // is needed.
            migrationBuilder.AddColumn<int>(
                name: "TempoPreparoMin",
                schema: "Cardapio",
                table: "tabx_produto",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, and running Up again recreates
            // it with only nulls.
            migrationBuilder.DropColumn(
                name: "TempoPreparoMin",
                schema: "Cardapio",
                table: "tabx_produto");
        }
    }
}
