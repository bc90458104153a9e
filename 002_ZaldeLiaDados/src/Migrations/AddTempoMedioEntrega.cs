/*
 * Entity Framework Core migration for ZaldeLiaDbContext: Up adds a nullable integer column
 * tempomedioentregaminutos to empresa_contratante, and Down drops it again.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <summary>Adiciona tempomedioentregaminutos à tabela empresa_contratante.</summary>
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251110192007_AddTempoMedioEntrega")]
    public partial class AddTempoMedioEntrega : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable, the column can be added to existing rows without a default value;
            // those rows hold null.
            migrationBuilder.AddColumn<int>(
                name: "tempomedioentregaminutos",
                table: "empresa_contratante",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column also discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "tempomedioentregaminutos",
                table: "empresa_contratante");
        }
    }
}
