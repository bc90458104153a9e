/*
 * An EF Core schema migration that links extras on an order item to a specific product line and
 * flags extra groups for per-flavour use. Up adds four columns to pedido_item_extra, backed by an
 * index and a foreign key on pedidoitemprodutoid, and adds one flag to grupo_extra through raw
 * SQL. Down removes the same objects in reverse dependency order.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251108230141_ExtraPorSabor")]
    public partial class ExtraPorSabor : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being NOT NULL, the column needs a default so existing rows can be filled; each of
            // them gets false.
            migrationBuilder.AddColumn<bool>(
                name: "ehextrageral",
                table: "pedido_item_extra",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing extras stay valid; this column gets no index or foreign key
            // here.
            migrationBuilder.AddColumn<int>(
                name: "idpedidoitemproduto",
                table: "pedido_item_extra",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "nomesaborvinculado",
                table: "pedido_item_extra",
                type: "text",
                nullable: true);

            // Only this column is indexed and constrained to pedido_item_produto.id, and null
            // means no linked product line.
            migrationBuilder.AddColumn<int>(
                name: "pedidoitemprodutoid",
                table: "pedido_item_extra",
                type: "integer",
                nullable: true);

            // Raw SQL with IF NOT EXISTS makes this a no-op when grupo_extra already has the
            // column, instead of failing the migration.
            migrationBuilder.Sql(@"
        ALTER TABLE grupo_extra
        ADD COLUMN IF NOT EXISTS permiteusosabor boolean NOT NULL DEFAULT false;
    ");

            migrationBuilder.CreateIndex(
                name: "ix_pedido_item_extra_pedidoitemprodutoid",
                table: "pedido_item_extra",
                column: "pedidoitemprodutoid");

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra_pedido_item_produto_pedidoitemprodutoid",
                table: "pedido_item_extra",
                column: "pedidoitemprodutoid",
                principalTable: "pedido_item_produto",
                principalColumn: "id");
        }
        /// <summary>
        /// The foreign key and index are dropped before pedidoitemprodutoid, since both depend on
        /// that column.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra_pedido_item_produto_pedidoitemprodutoid",
                table: "pedido_item_extra");

            migrationBuilder.DropIndex(
                name: "ix_pedido_item_extra_pedidoitemprodutoid",
                table: "pedido_item_extra");

            migrationBuilder.DropColumn(
                name: "ehextrageral",
                table: "pedido_item_extra");

            migrationBuilder.DropColumn(
                name: "idpedidoitemproduto",
                table: "pedido_item_extra");

            migrationBuilder.DropColumn(
                name: "nomesaborvinculado",
                table: "pedido_item_extra");

            migrationBuilder.DropColumn(
                name: "pedidoitemprodutoid",
                table: "pedido_item_extra");

            // IF EXISTS lets rollback succeed even when the column is already gone.
            migrationBuilder.Sql(@"
        ALTER TABLE grupo_extra
        DROP COLUMN IF EXISTS permiteusosabor;
    ");
        }
    }
}
