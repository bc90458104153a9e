/*
 * An Entity Framework Core migration: Up adds a nullable numeric column to produto_promocao_regra
 * and a required integer column to produto_promocao, and Down drops both again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(Context.ZaldeLiaDbContext))]
    [Migration("20251006001839_AddTipoPromocaoEValorFixo")]
    public partial class AddTipoPromocaoEValorFixo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get null here, since the column is nullable.
            migrationBuilder.AddColumn<decimal>("valorfixodesconto", "produto_promocao_regra", "numeric", nullable: true);

            // The default of 1 fills every existing row, because the column cannot be null.
            migrationBuilder.AddColumn<int>("tipo", "produto_promocao", "integer", nullable: false, defaultValue: 1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(name: "valorfixodesconto", table: "produto_promocao_regra");

            migrationBuilder.DropColumn(name: "tipo", table: "produto_promocao");
        }
    }
}
