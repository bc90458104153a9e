/*
 * Entity Framework Core migration that adds a nullable text column named idgruposconcat to table
 * pedido_item on upgrade and drops it on rollback, bound to ZaldeLiaDbContext by its attributes.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250830143444_GrupoPorAgrupamento")]
    public partial class GrupoPorAgrupamento : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows stay valid without a default value.
            migrationBuilder.AddColumn<string>(
                name: "idgruposconcat",
                table: "pedido_item",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any data stored in this column.
            migrationBuilder.DropColumn(
                name: "idgruposconcat",
                table: "pedido_item");
        }
    }
}
