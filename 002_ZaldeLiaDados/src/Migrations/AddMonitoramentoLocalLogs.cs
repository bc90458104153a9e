/*
 * Reverts this migration by dropping two tables, the monitoring log table before the monitoring
 * table.
 */
#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddMonitoramentoLocalLogs : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first, because a database would reject dropping monitoramento_local while
            // this table still held a foreign key to it.
            migrationBuilder.DropTable(
                name: "monitoramento_local_log");

            // Removed only after its log table is gone.
            migrationBuilder.DropTable(
                name: "monitoramento_local");
        }
    }
}
