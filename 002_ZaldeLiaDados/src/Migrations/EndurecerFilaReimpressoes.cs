/*
 * An Entity Framework Core migration that adds five columns to the PedidoReimpressoes table: two
 * nullable UTC timestamps, a nullable pedidoid with an index and a foreign key to pedido.id, a
 * non-null integer tentativas and a nullable text ultimoerro. Down undoes these steps in reverse
 * order.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260817202841_EndurecerFilaReimpressoes")]
    public partial class EndurecerFilaReimpressoes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows already in the table get null and need no backfill.
            migrationBuilder.AddColumn<DateTime>(
                name: "claimemutc",
                table: "PedidoReimpressoes",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "expiraemutc",
                table: "PedidoReimpressoes",
                type: "timestamp with time zone",
                nullable: true);

            // This is nullable, so existing rows stay unlinked and the foreign key added below
            // accepts them.
            migrationBuilder.AddColumn<int>(
                name: "pedidoid",
                table: "PedidoReimpressoes",
                type: "integer",
                nullable: true);

            // The column is non-null, so the default of 0 is written into every existing row when
            // it is added.
            migrationBuilder.AddColumn<int>(
                name: "tentativas",
                table: "PedidoReimpressoes",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "ultimoerro",
                table: "PedidoReimpressoes",
                type: "text",
                nullable: true);

            // PostgreSQL does not index foreign key columns on its own, so this index serves
            // lookups and joins by pedidoid.
            migrationBuilder.CreateIndex(
                name: "ix_pedidoreimpressoes_pedidoid",
                table: "PedidoReimpressoes",
                column: "pedidoid");

            // With NoAction, deleting a pedido row that is still referenced here fails at the
            // constraint check instead of cascading or setting pedidoid to null.
            migrationBuilder.AddForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes",
                column: "pedidoid",
                principalTable: "pedido",
                principalColumn: "id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index are dropped before their column, reversing Up.
            migrationBuilder.DropForeignKey(
                name: "fk_pedidoreimpressoes_pedido_pedidoid",
                table: "PedidoReimpressoes");

            migrationBuilder.DropIndex(
                name: "ix_pedidoreimpressoes_pedidoid",
                table: "PedidoReimpressoes");

            migrationBuilder.DropColumn(
                name: "claimemutc",
                table: "PedidoReimpressoes");

            migrationBuilder.DropColumn(
                name: "expiraemutc",
                table: "PedidoReimpressoes");

            migrationBuilder.DropColumn(
                name: "pedidoid",
                table: "PedidoReimpressoes");

            // Rolling back discards any values stored in these columns.
            migrationBuilder.DropColumn(
                name: "tentativas",
                table: "PedidoReimpressoes");

            migrationBuilder.DropColumn(
                name: "ultimoerro",
                table: "PedidoReimpressoes");
        }
    }
}
