/*
 * Lets one order item hold several products. Up removes the single-product columns from
 * pedido_item, adds a nullable division column, and creates the PedidoItemProduto link table
 * pointing at pedido_item and produto. Down undoes these steps in reverse order. Product data in
 * the dropped columns is lost on Up, and Down restores the columns with placeholder defaults.
 */
#pragma warning disable CA1814 // Prefira matrizes denteadas a matrizes multidimensionais

using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class AjustePedidoParaDivisaoESabores : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing product ids and names on order items are discarded here, and Down cannot
            // bring them back.
            migrationBuilder.DropColumn(
                name: "idproduto",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "nomeproduto",
                table: "pedido_item");

            // Nullable so existing rows stay valid without a value.
            migrationBuilder.AddColumn<int>(
                name: "iddivisao",
                table: "pedido_item",
                type: "integer",
                nullable: true);

            // The capitalized table name matches ToTable("PedidoItemProduto") in the designer
            // model, so PostgreSQL needs it quoted in raw SQL.
            migrationBuilder.CreateTable(
                name: "PedidoItemProduto",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idpedidoitem = table.Column<int>(type: "integer", nullable: false),
                    idproduto = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_pedidoitemproduto", x => x.id);
                    // Cascade: deleting an order item also deletes its product rows.
                    table.ForeignKey(
                        name: "fk_pedidoitemproduto_pedido_item_idpedidoitem",
                        column: x => x.idpedidoitem,
                        principalTable: "pedido_item",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict blocks deleting a product that an order item still references; a
                    // null idproduto skips the check.
                    table.ForeignKey(
                        name: "fk_pedidoitemproduto_produto_idproduto",
                        column: x => x.idproduto,
                        principalTable: "produto",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "ix_pedidoitemproduto_idpedidoitem",
                table: "PedidoItemProduto",
                column: "idpedidoitem");

            migrationBuilder.CreateIndex(
                name: "ix_pedidoitemproduto_idproduto",
                table: "PedidoItemProduto",
                column: "idproduto");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first because its foreign key depends on pedido_item.
            migrationBuilder.DropTable(
                name: "PedidoItemProduto");

            migrationBuilder.DropColumn(
                name: "iddivisao",
                table: "pedido_item");

            // Non-null with default 0, so restored rows get 0 instead of their former product id.
            migrationBuilder.AddColumn<int>(
                name: "idproduto",
                table: "pedido_item",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "nomeproduto",
                table: "pedido_item",
                type: "text",
                nullable: false,
                defaultValue: "");
        }
    }
}
