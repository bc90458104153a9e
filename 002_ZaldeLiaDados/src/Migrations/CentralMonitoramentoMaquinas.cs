/*
 * Rolls the database schema back from the machine monitoring layout. It detaches log rows from
 * their monitoring record's link column, removes the command table, and strips the indexes and the
 * status, version, network and timing columns from monitoramento_local. It then relinks logs to
 * monitoring records through installid. Step order matters: constraints and indexes that depend on
 * a column go before the column itself, and the replacement foreign key comes last, once the old
 * link is gone.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class CentralMonitoramentoMaquinas : Migration
    {
        /// <summary>
        /// Steps run in the order written, so each drop finds its target still present and nothing
        /// it depends on removed too early.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is removed by its exact stored name, trailing tilde included, so the
            // name must match the database character for character or the drop fails.
            migrationBuilder.DropForeignKey(
                name: "fk_monitoramento_local_log_monitoramento_local_monitoramentolo~",
                table: "monitoramento_local_log");

            // Dropping the whole command table discards every row it holds, and a later reapply of
            // the schema cannot bring those rows back.
            migrationBuilder.DropTable(
                name: "monitoramento_local_comando");

            // Indexes go before the columns they cover, so each DropIndex still finds its target
            // by name.
            migrationBuilder.DropIndex(
                name: "ix_monitoramento_local_log_monitoramentoid",
                table: "monitoramento_local_log");

            migrationBuilder.DropIndex(
                name: "ix_monitoramento_local_caixaid",
                table: "monitoramento_local");

            migrationBuilder.DropIndex(
                name: "ix_monitoramento_local_installid",
                table: "monitoramento_local");

            migrationBuilder.DropIndex(
                name: "ix_monitoramento_local_status",
                table: "monitoramento_local");

            migrationBuilder.DropIndex(
                name: "ux_monitoramento_local_machinefingerprint",
                table: "monitoramento_local");

            // With its foreign key and index already gone, the log table's link column can be
            // removed. Its values are lost, leaving the log's installid as the only way back to a
            // monitoring record.
            migrationBuilder.DropColumn(
                name: "monitoramentolocalid",
                table: "monitoramento_local_log");

            // From here each DropColumn removes one field from monitoramento_local and discards
            // its stored data. The table keeps any column these steps do not name, such as
            // installid.
            migrationBuilder.DropColumn(
                name: "apidisponivel",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "arquivado",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "automationhealthstatus",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "automationservicestatus",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "automationstartupconcluido",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "automationstartuputc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "caixaid",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "caixanome",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "databasedisponivel",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "emmanutencao",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "internetdisponivel",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "macaddress",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "macaddressesjson",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "machinefingerprint",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "machineguid",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "quantidadeerrosatuais",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "statusdetalhe",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "timezonecarregado",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "timezoneid",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimaconsultapedidosutc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimamudancaiputc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimasupervisaoautomationutc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimoerro",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimoerroemutc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimopedidoprocessadoutc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "ultimopedidorecebidoutc",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "versaoatualizador",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "versaoautomation",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "versaobootstrapper",
                table: "monitoramento_local");

            migrationBuilder.DropColumn(
                name: "versaogerenciador",
                table: "monitoramento_local");

            // The index is renamed rather than dropped and rebuilt, so its structure stays as it
            // is and only its name changes.
            migrationBuilder.RenameIndex(
                name: "ix_monitoramento_local_ultimoheartbeat",
                table: "monitoramento_local",
                newName: "ix_monitoramento_local_heartbeat");

            // PostgreSQL only accepts this key if installid in monitoramento_local carries a
            // primary key or unique constraint, and every existing log installid has a matching
            // row. Otherwise the statement fails. With Cascade, deleting a monitoring row also
            // deletes all log rows sharing its installid.
            migrationBuilder.AddForeignKey(
                name: "fk_monitoramento_local_log_monitoramento_local_installid",
                table: "monitoramento_local_log",
                column: "installid",
                principalTable: "monitoramento_local",
                principalColumn: "installid",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
