/*
 * Rolls back this Entity Framework Core migration by dropping two catalog tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddEnderecoAutoComplete : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also deletes every row it holds.
            migrationBuilder.DropTable(
                name: "places_autocomplete_catalog");

            // Runs after the autocomplete table is dropped.
            migrationBuilder.DropTable(
                name: "places_details_catalog");
        }
    }
}
