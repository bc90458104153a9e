#pragma warning disable 1591

namespace ZaldeLia.Dados.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20250830144756_AgrupamentoCodigoT")]
    public partial class AgrupamentoCodigoT : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "codigoagrupamento",
                table: "pedido_item",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "codigoterceirogrupos",
                table: "pedido_item",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "codigoagrupamento",
                table: "pedido_item");

            migrationBuilder.DropColumn(
                name: "codigoterceirogrupos",
                table: "pedido_item");
        }
    }
}
