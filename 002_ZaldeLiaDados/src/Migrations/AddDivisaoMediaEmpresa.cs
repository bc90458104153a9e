/*
 * EF Core migration that adds a required boolean column divisaomedia to the empresa_contratante
 * table on Up and removes it on Down, so the two methods undo each other.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251130165918_AddDivisaoMediaEmpresa")]
    public partial class AddDivisaoMediaEmpresa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false is what fills every row already
            // in the table.
            migrationBuilder.AddColumn<bool>(
                name: "divisaomedia",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so running Up again sets every row
            // back to false.
            migrationBuilder.DropColumn(
                name: "divisaomedia",
                table: "empresa_contratante");
        }
    }
}
