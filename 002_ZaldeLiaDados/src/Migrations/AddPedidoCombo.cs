/*
 * Adds combo support to the order schema as an EF Core migration: three columns on pedido_item,
 * one flag on pedido, and an index on pedido_item.idcombo. Down undoes each change, dropping the
 * index before its column.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260102154624_AddPedidoCombo")]
    public partial class AddPedidoCombo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable text, so existing item rows get NULL and need no default.
            migrationBuilder.AddColumn<string>(
                name: "combonome",
                table: "pedido_item",
                type: "text",
                nullable: true);

            // A non-nullable column added to a table that already has rows needs a default; every
            // existing item becomes false.
            migrationBuilder.AddColumn<bool>(
                name: "ehcombo",
                table: "pedido_item",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable integer, so items outside a combo can keep NULL; only an index is created
            // on it here, no foreign key.
            migrationBuilder.AddColumn<int>(
                name: "idcombo",
                table: "pedido_item",
                type: "integer",
                nullable: true);

            // Same pattern as ehcombo, so every existing order reads false.
            migrationBuilder.AddColumn<bool>(
                name: "temcombo",
                table: "pedido",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.CreateIndex(
                name: "ix_pedido_item_idcombo",
                table: "pedido_item",
                column: "idcombo");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index goes first because it depends on the idcombo column dropped below.
            migrationBuilder.DropIndex(
                name: "ix_pedido_item_idcombo",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "combonome",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "ehcombo",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "idcombo",
                table: "pedido_item");

            // Rolling back discards any combo data stored in these four columns.
            migrationBuilder.DropColumn(
                name: "temcombo",
                table: "pedido");
        }
    }
}
