/*
 * Adds two required boolean flag columns to the empresa_contratante table in Up and drops both in
 * Down, so rolling back reverses the schema change.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251016131347_AddEnderecoPadraoeManual")]
    public partial class AddEnderecoPadraoeManual : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable, so rows already in the table are filled with false.
            migrationBuilder.AddColumn<bool>(
                name: "permiteenderecomanual",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Rows already in the table get true here, which lets them use the default address but
            // not the manual one.
            migrationBuilder.AddColumn<bool>(
                name: "permiteenderecopadrao",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards their stored values, and reapplying Up restores only
            // the defaults.
            migrationBuilder.DropColumn(
                name: "permiteenderecomanual",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "permiteenderecopadrao",
                table: "empresa_contratante");
        }
    }
}
