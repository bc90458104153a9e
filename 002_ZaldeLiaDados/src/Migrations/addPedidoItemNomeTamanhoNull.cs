/*
 * Makes the nometamanho column of pedido_item nullable when applied, and makes it NOT NULL again
 * when reverted.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class addPedidoItemNomeTamanhoNull : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the nullability changes; the column stays text, so existing values are kept.
            migrationBuilder.AlterColumn<string>(
                name: "nometamanho",
                table: "pedido_item",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting adds a NOT NULL constraint, which rows that hold null would violate; the
            // default value gives the column a value to fall back on.
            migrationBuilder.AlterColumn<string>(
                name: "nometamanho",
                table: "pedido_item",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);
        }
    }
}
