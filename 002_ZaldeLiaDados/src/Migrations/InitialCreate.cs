/*
 * Undoes the initial schema on PostgreSQL by removing one foreign key and then dropping thirteen
 * tables in a fixed sequence, with usuario last.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping this constraint first lets empresa_contratante be dropped before usuario;
            // otherwise PostgreSQL would refuse while usuario still references it.
            migrationBuilder.DropForeignKey(
                name: "fk_usuario_empresa_contratante_idempresa",
                table: "usuario");

            // Each drop must come after every table whose foreign keys point at it, so moving a
            // step earlier can make the rollback fail.
            migrationBuilder.DropTable(
                name: "grupo_imagem");

            migrationBuilder.DropTable(
                name: "pedido_item_extra");

            migrationBuilder.DropTable(
                name: "produto_imagem");

            migrationBuilder.DropTable(
                name: "extra");

            migrationBuilder.DropTable(
                name: "pedido_item");

            migrationBuilder.DropTable(
                name: "grupo_extra");

            migrationBuilder.DropTable(
                name: "pedido");

            migrationBuilder.DropTable(
                name: "produto");

            migrationBuilder.DropTable(
                name: "divisao");

            migrationBuilder.DropTable(
                name: "grupo");

            migrationBuilder.DropTable(
                name: "tipo_uso");

            migrationBuilder.DropTable(
                name: "empresa_contratante");

            // Dropped last because its constraint on empresa_contratante is already gone.
            migrationBuilder.DropTable(
                name: "usuario");
        }
    }
}
