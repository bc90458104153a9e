using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class PrepararClienteFiadoPdv
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_cliente_idcliente",
                table: "pedido");

            migrationBuilder.DropTable(
                name: "cliente_historico_compra");

            migrationBuilder.DropTable(
                name: "cliente");

            migrationBuilder.DropIndex(
                name: "ix_pedido_idcliente",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "idcliente",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "permitefiadopdv",
                table: "empresa_contratante");
        }
    }
}
