/*
 * Reverts this Entity Framework Core migration on rollback by dropping the api_quota,
 * distancia_cache and endereco_cache tables.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
#pragma warning restore CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddRastreioBasico : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each DropTable removes the table together with its rows, so rolling back loses any
            // data stored in these three tables.
            migrationBuilder.DropTable(
                name: "api_quota");

            migrationBuilder.DropTable(
                name: "distancia_cache");

            migrationBuilder.DropTable(
                name: "endereco_cache");
        }
    }
}
