/*
 * Entity Framework Core migration that adds a required boolean column "permiteusosabor" to the
 * "grupo_extra" table when applied and drops it when reverted.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251108114743_ExtrasPorSabor")]
    public partial class ExtrasPorSabor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default lets the NOT NULL column be added to a table that already has
            // rows, since each existing row is filled with false.
            migrationBuilder.AddColumn<bool>(
                name: "permiteusosabor",
                table: "grupo_extra",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting discards whatever values the column held.
            migrationBuilder.DropColumn(
                name: "permiteusosabor",
                table: "grupo_extra");
        }
    }
}
