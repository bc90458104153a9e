/*
 * EF Core migration that adds a nullable integer column largurareal_mm to the
 * empresa_template_comprovante table, with Down reversing Up by dropping it.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddTemplateLarguramm : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no default value and get null.
            migrationBuilder.AddColumn<int>(
                name: "largurareal_mm",
                table: "empresa_template_comprovante",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it since Up ran.
            migrationBuilder.DropColumn(
                name: "largurareal_mm",
                table: "empresa_template_comprovante");
        }
    }
}
