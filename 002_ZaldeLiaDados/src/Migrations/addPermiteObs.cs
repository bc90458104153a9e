/*
 * Entity Framework Core migration that adds a required boolean column permiteobs to the grupo
 * table, and drops it again when rolled back.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250907123011_addPermiteObs")]
    public partial class addPermiteObs : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills existing rows, which a non-nullable column needs when the
            // table already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "permiteobs",
                table: "grupo",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored values, so rolling back and reapplying resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "permiteobs",
                table: "grupo");
        }
    }
}
