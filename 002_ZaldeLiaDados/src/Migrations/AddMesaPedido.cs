/*
 * Applies an EF Core migration for PostgreSQL that lets a pedido row point to a mesa row through a
 * new nullable idmesa column, an index on it and a foreign key. Up adds the column, index and key
 * in that order, and Down removes them in reverse order.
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
    [Migration("20251127114210_AddMesaPedido")]
    public partial class AddMesaPedido : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing pedido rows stay valid with no value, and a null
            // idmesa is not checked against mesa.
            migrationBuilder.AddColumn<int>(
                name: "idmesa",
                table: "pedido",
                type: "integer",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "ix_pedido_idmesa",
                table: "pedido",
                column: "idmesa");

            // With NoAction, deleting a mesa row that a pedido still references fails rather than
            // cascading or setting idmesa to null.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_mesa_idmesa",
                table: "pedido",
                column: "idmesa",
                principalTable: "mesa",
                principalColumn: "id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first because it depends on the column, which is dropped last.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_mesa_idmesa",
                table: "pedido");

            migrationBuilder.DropIndex(
                name: "ix_pedido_idmesa",
                table: "pedido");

            // Dropping the column discards any stored idmesa values.
            migrationBuilder.DropColumn(
                name: "idmesa",
                table: "pedido");
        }
    }
}
