/*
 * Entity Framework Core migration that, in Up, adds two nullable text columns to forma_pagamento
 * and three required boolean columns to empresa_contratante, and in Down drops those same five
 * columns. Up and Down mirror each other, so reverting removes the columns along with any values
 * stored in them.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251005160924_AddPixEntrega")]
    public partial class AddPixEntrega : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no default, so existing forma_pagamento rows get null in
            // both banco and nomedestinatario.
            migrationBuilder.AddColumn<string>(
                name: "banco",
                table: "forma_pagamento",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "nomedestinatario",
                table: "forma_pagamento",
                type: "text",
                nullable: true);

            // A non-nullable column needs a default to be added to a table that already has rows,
            // so every existing empresa_contratante row starts with false in all three flags.
            migrationBuilder.AddColumn<bool>(
                name: "permiteconsumolocal",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "permiteentrega",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "permiteretirada",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the data in these columns, and running Up again restores them only
            // as null or false.
            migrationBuilder.DropColumn(
                name: "banco",
                table: "forma_pagamento");

            migrationBuilder.DropColumn(
                name: "nomedestinatario",
                table: "forma_pagamento");

            migrationBuilder.DropColumn(
                name: "permiteconsumolocal",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "permiteentrega",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "permiteretirada",
                table: "empresa_contratante");
        }
    }
}
