/*
 * Reverses the combo schema by dropping four tables, starting with the one with the longest
 * derived name and ending with the base combo table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddCombo : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables that reference other combo tables, if any, go before those they reference,
            // since a referenced table cannot be dropped first.
            migrationBuilder.DropTable(
                name: "combo_item_grupo_produto");

            migrationBuilder.DropTable(
                name: "combo_item_grupo");

            migrationBuilder.DropTable(
                name: "combo_item");

            migrationBuilder.DropTable(
                name: "combo");
        }
    }
}
