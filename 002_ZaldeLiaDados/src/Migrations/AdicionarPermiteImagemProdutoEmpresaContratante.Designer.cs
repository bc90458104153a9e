using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Matrizes multidimensionais preferem jagged arrays em operações com multirreferenciais

namespace ZaldeLia.Dados.Migrations {
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260807132739_AdicionarPermiteImagemProdutoEmpresaContratante")]
    public partial class AdicionarPermiteImagemProdutoEmpresaContratante : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The false default fills every existing company row, so each one starts without
            // product pictures; a non-null column added to a table that already has rows needs
            // that default.
            _ = migrationBuilder.AddColumn<bool>(
                name: "permite_imagem_produto",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder) => migrationBuilder.DropColumn(
                name: "permite_imagem_produto",
                table: "empresa_contratante");
    }
}
