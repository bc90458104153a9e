/*
 * An Entity Framework Core migration for ZaldeLiaDbContext that adds the boolean column
 * metapixelproducao to empresa_contratante in Up and drops it again in Down.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260809141422_AdicionarAmbienteProducaoMetaPixelEmpresa")]
    public partial class AdicionarAmbienteProducaoMetaPixelEmpresa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false is what fills every existing row
            // when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "metapixelproducao",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any values stored in the column are lost here, and reapplying Up sets every row back
            // to false.
            migrationBuilder.DropColumn(
                name: "metapixelproducao",
                table: "empresa_contratante");
        }
    }
}
