/*
 * Schema migration that adds an integer tipo_pedido column to the pedido table and indexes it, and
 * whose Down step removes both in reverse order.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260203214420_AddPedidoTipoCriacao")]
    public partial class AddPedidoTipoCriacao : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so the default of 0 gives existing pedido rows a value.
            migrationBuilder.AddColumn<int>(
                name: "tipo_pedido",
                table: "pedido",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Index over the new column.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_tipo_pedido",
                table: "pedido",
                column: "tipo_pedido");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped first because it depends on the column.
            migrationBuilder.DropIndex(
                name: "ix_pedido_tipo_pedido",
                table: "pedido");

            // Dropping the column discards every stored tipo_pedido value.
            migrationBuilder.DropColumn(
                name: "tipo_pedido",
                table: "pedido");
        }
    }
}
