/*
 * Moves the PedidoReimpressoes link to "pedido" from the "pedidoid" column to the existing
 * "idpedido" column, and adds composite lookup indexes. Up drops the old foreign key, its index
 * and the column. It then indexes "idpedido" and re-creates the key under the same name with
 * cascade delete. Down reverses these steps in mirrored order.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260817203155_CorrigirFkFilaReimpressoes")]
    public partial class CorrigirFkFilaReimpressoes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key comes off first because it depends on the column and index dropped
            // next. Its name is also reused by the key added at the end of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes");

            migrationBuilder.DropIndex(
                name: "ix_pedidoreimpressoes_pedidoid",
                table: "PedidoReimpressoes");

            // Any values held in "pedidoid" are discarded here and are not copied into "idpedido".
            migrationBuilder.DropColumn(
                name: "pedidoid",
                table: "PedidoReimpressoes");

            // The column order (company, cash register, status, request time) serves filters on
            // the leading columns that sort or range by request time.
            migrationBuilder.CreateIndex(
                name: "IX_PedidoReimpressoes_idempresa_caixaid_status_solicitadoemutc",
                table: "PedidoReimpressoes",
                columns: new[] { "idempresa", "caixaid", "status", "solicitadoemutc" });

            migrationBuilder.CreateIndex(
                name: "IX_PedidoReimpressoes_idempresa_status_solicitadoemutc",
                table: "PedidoReimpressoes",
                columns: new[] { "idempresa", "status", "solicitadoemutc" });

            migrationBuilder.CreateIndex(
                name: "IX_PedidoReimpressoes_idpedido",
                table: "PedidoReimpressoes",
                column: "idpedido");

            // With Cascade, deleting a "pedido" row also deletes its reprint requests.
            migrationBuilder.AddForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes",
                column: "idpedido",
                principalTable: "pedido",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key points at "idpedido" at this stage, so it must be removed before that
            // column's index can be dropped.
            migrationBuilder.DropForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes");

            migrationBuilder.DropIndex(
                name: "IX_PedidoReimpressoes_idempresa_caixaid_status_solicitadoemutc",
                table: "PedidoReimpressoes");

            migrationBuilder.DropIndex(
                name: "IX_PedidoReimpressoes_idempresa_status_solicitadoemutc",
                table: "PedidoReimpressoes");

            migrationBuilder.DropIndex(
                name: "IX_PedidoReimpressoes_idpedido",
                table: "PedidoReimpressoes");

            // The column is re-added as nullable, so existing rows get null rather than their
            // former values.
            migrationBuilder.AddColumn<int>(
                name: "pedidoid",
                table: "PedidoReimpressoes",
                type: "integer",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "ix_pedidoreimpressoes_pedidoid",
                table: "PedidoReimpressoes",
                column: "pedidoid");

            // NoAction makes the database reject deleting a "pedido" that is still referenced,
            // instead of cascading.
            migrationBuilder.AddForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes",
                column: "pedidoid",
                principalTable: "pedido",
                principalColumn: "id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
