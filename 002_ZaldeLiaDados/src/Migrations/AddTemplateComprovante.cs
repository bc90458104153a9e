/*
 * Reverts the AddTemplateComprovante migration on PostgreSQL by first dropping an index through
 * raw SQL and then dropping the empresa_template_comprovante table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;

#nullable disable

#pragma warning disable CA1814 

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260205000548_AddTemplateComprovante")]
    /// <inheritdoc />
    public partial class AddTemplateComprovante : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets the rollback succeed even when the index is already absent.
            migrationBuilder.Sql(@"
                DROP INDEX IF EXISTS ux_template_comprovante_um_ativo_por_empresa;
            ");

            // Runs after the raw index drop, so that statement executes while the table still
            // exists.
            migrationBuilder.DropTable(
                name: "empresa_template_comprovante");
        }
    }
}
