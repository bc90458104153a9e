/*
 * An Entity Framework Core migration that adds optional barcode and SKU text columns to the
 * produto table, each made unique per idempresa by a composite index; Down removes the indexes
 * first, then the columns.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260814204225_AdicionarCodigoBarrasESku")]
    public partial class AdicionarCodigoBarrasESku : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing produto rows need no value when the column is added.
            migrationBuilder.AddColumn<string>(
                name: "codigobarras",
                table: "produto",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "sku",
                table: "produto",
                type: "text",
                nullable: true);

            // Created after both columns exist because it references codigobarras; the pair is
            // unique, so two different idempresa values may share one barcode.
            migrationBuilder.CreateIndex(
                name: "ux_produto_empresa_codigo_barras",
                table: "produto",
                columns: new[] { "idempresa", "codigobarras" },
                unique: true);

            // Gives sku the same per-company uniqueness as the barcode index.
            migrationBuilder.CreateIndex(
                name: "ux_produto_empresa_sku",
                table: "produto",
                columns: new[] { "idempresa", "sku" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The indexes are dropped before the columns they cover.
            migrationBuilder.DropIndex(
                name: "ux_produto_empresa_codigo_barras",
                table: "produto");

            migrationBuilder.DropIndex(
                name: "ux_produto_empresa_sku",
                table: "produto");

            // Dropping the columns discards any barcode and SKU values stored in them.
            migrationBuilder.DropColumn(
                name: "codigobarras",
                table: "produto");

            migrationBuilder.DropColumn(
                name: "sku",
                table: "produto");
        }
    }
}
