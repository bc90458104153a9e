/*
 * Adds cancellation tracking to the pedido_item table in an Entity Framework Core migration: a
 * required flag, a nullable timestamp, a nullable reference to the usuario who cancelled, and a
 * reason of up to 500 characters. Up adds the columns first, then an index and a foreign key on
 * the user column. Down undoes this in reverse, removing the constraint and index before the
 * columns.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260811222634_CancelamentoItemPedidoComanda")]
    public partial class CancelamentoItemPedidoComanda : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false gives every existing row a value
            // and marks those items as not cancelled.
            migrationBuilder.AddColumn<bool>(
                name: "cancelado",
                table: "pedido_item",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable, so rows that were never cancelled keep null here.
            migrationBuilder.AddColumn<DateTime>(
                name: "datacancelamento",
                table: "pedido_item",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "idusuariocancelamento",
                table: "pedido_item",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "motivocancelamento",
                table: "pedido_item",
                type: "character varying(500)",
                maxLength: 500,
                nullable: true);

            // Indexes the user column that the foreign key below uses.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_item_idusuariocancelamento",
                table: "pedido_item",
                column: "idusuariocancelamento");

            // Restrict blocks deleting a usuario row while any item still records that user as its
            // canceller; null values are not checked against usuario.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_usuario_idusuariocancelamento",
                table: "pedido_item",
                column: "idusuariocancelamento",
                principalTable: "usuario",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint and index depend on idusuariocancelamento, so they are removed before
            // that column is dropped.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_usuario_idusuariocancelamento",
                table: "pedido_item");

            migrationBuilder.DropIndex(
                name: "ix_pedido_item_idusuariocancelamento",
                table: "pedido_item");

            // Dropping these columns discards any cancellation data already stored.
            migrationBuilder.DropColumn(
                name: "cancelado",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "datacancelamento",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "idusuariocancelamento",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "motivocancelamento",
                table: "pedido_item");
        }
    }
}
