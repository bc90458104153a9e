/*
 * Entity Framework Core migration that adds a required boolean column permite_imagem_produto to
 * the empresa_contratante table in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using ZaldeLia.Dados.Context;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260807132739_AdicionarPermiteImagemProdutoEmpresaContratante")]
    // <inheritdoc />
    public partial class AdicionarPermiteImagemProdutoEmpresaContratante : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills rows that already exist, so the non-nullable constraint
            // holds without a separate data update.
            migrationBuilder.AddColumn<bool>(
                name: "permite_imagem_produto",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so running Down and then Up again
            // resets every row to false.
            migrationBuilder.DropColumn(
                name: "permite_imagem_produto",
                table: "empresa_contratante");
        }
    }
}
