/*
 * Adds a nullable numeric delivery-fee column, valortaxaentrega, to the pedido table and removes
 * it again on rollback; BuildTargetModel in the other half of this partial class describes the
 * resulting model.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddTaxaEntregaPedido : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing order rows need no default value.
            migrationBuilder.AddColumn<decimal>(
                name: "valortaxaentrega",
                table: "pedido",
                type: "numeric",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any fee values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "valortaxaentrega",
                table: "pedido");
        }
    }
}
