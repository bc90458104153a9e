/*
 * An Entity Framework Core migration whose Up adds two nullable text columns, one to the pedido
 * table and one to the grupo table, and whose Down drops the same two columns.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

#nullable disable

using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250828222027_AddFormaPamentoPedido")]
    public partial class AddFormaPamentoPedido : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing pedido rows get NULL and no default value
            // is needed.
            migrationBuilder.AddColumn<string>(
                name: "codigoterceiroformapagamento",
                table: "pedido",
                type: "text",
                nullable: true);

            // This column goes on the grupo table, not pedido, and is also nullable.
            migrationBuilder.AddColumn<string>(
                name: "agrupamento",
                table: "grupo",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the column and any values stored in it.
            migrationBuilder.DropColumn(
                name: "codigoterceiroformapagamento",
                table: "pedido");

            // Reverses the second AddColumn in Up.
            migrationBuilder.DropColumn(
                name: "agrupamento",
                table: "grupo");
        }
    }
}
