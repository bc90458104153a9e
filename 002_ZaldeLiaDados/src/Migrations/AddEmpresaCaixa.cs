/*
 * Rolls the migration back by dropping two tables, pedidoprocessamentodestino and then
 * empresacaixa, through EF Core's migration builder for PostgreSQL.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddEmpresaCaixa : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table deletes its rows too, so this rollback cannot be undone without
            // data loss.
            migrationBuilder.DropTable(
                name: "pedidoprocessamentodestino");

            migrationBuilder.DropTable(
                name: "empresacaixa");
        }
    }
}
