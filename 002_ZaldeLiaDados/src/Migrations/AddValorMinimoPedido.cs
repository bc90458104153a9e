/*
 * Adds a nullable numeric column valorminimopedido to table empresa_contratante, and Down drops it
 * so the schema returns to its prior shape.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260111121249_AddValorMinimoPedido")]
    public partial class AddValorMinimoPedido : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so rows already in the table receive null.
            migrationBuilder.AddColumn<decimal>(
                name: "valorminimopedido",
                table: "empresa_contratante",
                type: "numeric",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored values, and running Up again brings the column back
            // empty.
            migrationBuilder.DropColumn(
                name: "valorminimopedido",
                table: "empresa_contratante");
        }
    }
}
