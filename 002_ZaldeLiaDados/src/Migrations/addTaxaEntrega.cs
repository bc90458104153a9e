/*
 * Up adds two nullable numeric(10,2) columns to cep_empresa, and Down drops the same two, undoing
 * the change.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class addTaxaEntrega : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows receive NULL with no default; numeric(10,2) allows eight
            // integer digits and two decimals, e.g. 12345678.90.
            migrationBuilder.AddColumn<decimal>(
                name: "valorminimoentregagratis",
                table: "cep_empresa",
                type: "numeric(10,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "valortaxaentrega",
                table: "cep_empresa",
                type: "numeric(10,2)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored values; rerunning Up brings back empty columns.
            migrationBuilder.DropColumn(
                name: "valorminimoentregagratis",
                table: "cep_empresa");

            migrationBuilder.DropColumn(
                name: "valortaxaentrega",
                table: "cep_empresa");
        }
    }
}
