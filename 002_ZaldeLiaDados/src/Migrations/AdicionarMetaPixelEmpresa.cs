/*
 * Entity Framework Core migration that adds three columns to the empresa_contratante table and
 * removes them again on rollback. Up adds a required boolean and two optional length-limited text
 * columns, and Down drops the same three by name.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260809124011_AdicionarMetaPixelEmpresa")]
    public partial class AdicionarMetaPixelEmpresa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false fills every existing row and the
            // change can apply to a table that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "metapixelativo",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // The column is nullable, so existing rows simply get null, and maxLength 30 matches
            // the declared column type.
            migrationBuilder.AddColumn<string>(
                name: "metapixelid",
                table: "empresa_contratante",
                type: "character varying(30)",
                maxLength: 30,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "metapixelnome",
                table: "empresa_contratante",
                type: "character varying(150)",
                maxLength: 150,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any values stored in them since Up ran.
            migrationBuilder.DropColumn(
                name: "metapixelativo",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "metapixelid",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "metapixelnome",
                table: "empresa_contratante");
        }
    }
}
