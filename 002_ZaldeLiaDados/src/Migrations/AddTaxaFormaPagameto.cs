/*
 * Entity Framework Core migration that adds a nullable numeric(12,2) column
 * valortaxaformapagamento to the pedido table in Up and drops it in Down, so reverting restores
 * the earlier schema.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251021214000_AddTaxaFormaPagameto")]
    public partial class AddTaxaFormaPagameto : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing pedido rows stay valid without a default value; numeric(12,2)
            // holds up to 9999999999.99.
            migrationBuilder.AddColumn<decimal>(
                name: "valortaxaformapagamento",
                table: "pedido",
                type: "numeric(12,2)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, and reapplying Up brings it
            // back holding null in every row.
            migrationBuilder.DropColumn(
                name: "valortaxaformapagamento",
                table: "pedido");
        }
    }
}
