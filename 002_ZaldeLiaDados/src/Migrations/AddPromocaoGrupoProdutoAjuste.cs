/*
 * EF Core migration that drops the descontopercentualtotal column from the GrupoPromocao table
 * and, on rollback, re-creates it as a non-null numeric(5,2) column.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250824213524_AddPromocaoGrupoProdutoAjuste")]
    public partial class AddPromocaoGrupoProdutoAjuste : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so rolling back cannot bring them
            // back.
            migrationBuilder.DropColumn(
                name: "descontopercentualtotal",
                table: "GrupoPromocao");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Existing rows need a value for a non-null column, so each gets 0 when the column is
            // re-created.
            migrationBuilder.AddColumn<decimal>(
                name: "descontopercentualtotal",
                table: "GrupoPromocao",
                type: "numeric(5,2)",
                nullable: false,
                defaultValue: 0m);
        }
    }
}
