/*
 * Adds a nullable address key column and a required bigint id column to places_details_catalog,
 * and Down drops both again.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AjustePlaceGoogleEnderecoKey : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table get null instead of needing a value; the text
            // is capped at 300 characters.
            migrationBuilder.AddColumn<string>(
                name: "addresskey",
                table: "places_details_catalog",
                type: "character varying(300)",
                maxLength: 300,
                nullable: true);

			// Because the column is required, every existing row is filled with the default value
			// of 0.
			migrationBuilder.AddColumn<long>(
				name: "id",
				table: "places_details_catalog",
				type: "bigint",
				nullable: false,
				defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
			// Dropping the columns also discards any values stored in them.
			migrationBuilder.DropColumn(
                name: "addresskey",
                table: "places_details_catalog");

			migrationBuilder.DropColumn(
				name: "id",
				table: "places_details_catalog");
		}
    }
}
