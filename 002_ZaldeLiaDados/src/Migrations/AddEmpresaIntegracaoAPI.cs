/*
 * Rolls back an Entity Framework Core migration by dropping the empresa_integracao_api table.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddEmpresaIntegracaoAPI : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any rows in the table are lost, because rolling back does not keep them.
            migrationBuilder.DropTable(
                name: "empresa_integracao_api");
        }
    }
}
