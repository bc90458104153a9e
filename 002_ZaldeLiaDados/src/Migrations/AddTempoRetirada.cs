/*
 * Entity Framework Core migration whose Up adds the nullable integer column
 * tempomedioretiradaminutos to table empresa_contratante and whose Down removes it again.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;


#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddTempoRetirada : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no default and hold null until a value is written.
            migrationBuilder.AddColumn<int>(
                name: "tempomedioretiradaminutos",
                table: "empresa_contratante",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up exactly; any values stored in the column are lost.
            migrationBuilder.DropColumn(
                name: "tempomedioretiradaminutos",
                table: "empresa_contratante");
        }
    }
}
