using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260819135642_CentralMonitoramentoMaquinas")]
    public partial class CentralMonitoramentoMaquinas : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_monitoramento_local_log_monitoramento_local_installid",
                table: "monitoramento_local_log");

            migrationBuilder.RenameIndex(
                name: "ix_monitoramento_local_heartbeat",
                table: "monitoramento_local",
                newName: "ix_monitoramento_local_ultimoheartbeat");

            migrationBuilder.AddColumn<Guid>(
                name: "monitoramentolocalid",
                table: "monitoramento_local_log",
                type: "uuid",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "apidisponivel",
                table: "monitoramento_local",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "arquivado",
                table: "monitoramento_local",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "automationhealthstatus",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "automationservicestatus",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "automationstartupconcluido",
                table: "monitoramento_local",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "automationstartuputc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "caixaid",
                table: "monitoramento_local",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "caixanome",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "databasedisponivel",
                table: "monitoramento_local",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "emmanutencao",
                table: "monitoramento_local",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "internetdisponivel",
                table: "monitoramento_local",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "macaddress",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "macaddressesjson",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "machinefingerprint",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "machineguid",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "quantidadeerrosatuais",
                table: "monitoramento_local",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "statusdetalhe",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "timezonecarregado",
                table: "monitoramento_local",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "timezoneid",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimaconsultapedidosutc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimamudancaiputc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimasupervisaoautomationutc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ultimoerro",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimoerroemutc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimopedidoprocessadoutc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "ultimopedidorecebidoutc",
                table: "monitoramento_local",
                type: "timestamp with time zone",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "versaoatualizador",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "versaoautomation",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "versaobootstrapper",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "versaogerenciador",
                table: "monitoramento_local",
                type: "text",
                nullable: true);

            migrationBuilder.CreateTable(
                name: "monitoramento_local_comando",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    installid = table.Column<Guid>(type: "uuid", nullable: false),
                    monitoramentolocalid = table.Column<Guid>(type: "uuid", nullable: false),
                    requestid = table.Column<string>(type: "text", nullable: false),
                    tipo = table.Column<string>(type: "text", nullable: false),
                    status = table.Column<string>(type: "text", nullable: false),
                    payload = table.Column<string>(type: "text", nullable: true),
                    criadoutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    expiraemutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    despachadoutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    retiradopeloclienteutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    resolvidoutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    resultadojson = table.Column<string>(type: "text", nullable: true),
                    mensagemerro = table.Column<string>(type: "text", nullable: true),
                    documentosaidaid = table.Column<int>(type: "integer", nullable: true),
                    idxml = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_monitoramento_local_comando", x => x.id);
                    table.ForeignKey(
                        name: "fk_monitoramento_local_comando_monitoramento_local_monitoramen~",
                        column: x => x.monitoramentolocalid,
                        principalTable: "monitoramento_local",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_local_log_monitoramentoid",
                table: "monitoramento_local_log",
                column: "monitoramentolocalid");

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_local_caixaid",
                table: "monitoramento_local",
                column: "caixaid");

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_local_installid",
                table: "monitoramento_local",
                column: "installid");

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_local_status",
                table: "monitoramento_local",
                column: "status");

            migrationBuilder.CreateIndex(
                name: "ux_monitoramento_local_machinefingerprint",
                table: "monitoramento_local",
                column: "machinefingerprint",
                unique: true,
                filter: "machinefingerprint IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_comando_install_status",
                table: "monitoramento_local_comando",
                columns: new[] { "installid", "status" });

            migrationBuilder.CreateIndex(
                name: "ix_monitoramento_comando_monitoramento_status",
                table: "monitoramento_local_comando",
                columns: new[] { "monitoramentolocalid", "status" });

            migrationBuilder.CreateIndex(
                name: "ux_monitoramento_comando_requestid",
                table: "monitoramento_local_comando",
                column: "requestid",
                unique: true);

            migrationBuilder.AddForeignKey(
                name: "fk_monitoramento_local_log_monitoramento_local_monitoramentolo~",
                table: "monitoramento_local_log",
                column: "monitoramentolocalid",
                principalTable: "monitoramento_local",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);
        }
    }
}
