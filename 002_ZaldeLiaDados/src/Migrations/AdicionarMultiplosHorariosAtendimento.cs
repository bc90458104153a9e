/*
 * Adds child tables that store time ranges for each weekday calendar entry (calendario_dia_semana)
 * and each service day (dia_atendimento), so one parent row can hold several ranges ordered by
 * ordem. Up creates both tables with cascading foreign keys to their parents and copies each
 * parent's existing horainicio/horafim into the new table as range 1. Only after that copy does it
 * add the unique (parent, ordem) indexes. Down drops both tables; the parent columns are never
 * altered here, so their original values remain.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260808010555_AdicionarMultiplosHorariosAtendimento")]
    public partial class AdicionarMultiplosHorariosAtendimento : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id is an identity column that PostgreSQL fills in by default, which is why the
            // INSERTs below leave it out.
            migrationBuilder.CreateTable(
                name: "calendario_dia_semana_horario",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idcalendariodiasemana = table.Column<int>(type: "integer", nullable: false),
                    horainicio = table.Column<TimeSpan>(type: "time", nullable: false),
                    horafim = table.Column<TimeSpan>(type: "time", nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_calendario_dia_semana_horario", x => x.id);
                    // The constraint name ends in "~" because it was cut short to fit PostgreSQL's
                    // 63-character identifier limit. Cascade means deleting a weekday calendar row
                    // also deletes its ranges.
                    table.ForeignKey(
                        name: "fk_calendario_dia_semana_horario_calendario_dia_semana_idcalen~",
                        column: x => x.idcalendariodiasemana,
                        principalTable: "calendario_dia_semana",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "dia_atendimento_horario",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    iddiaatendimento = table.Column<int>(type: "integer", nullable: false),
                    horainicio = table.Column<TimeSpan>(type: "time", nullable: false),
                    horafim = table.Column<TimeSpan>(type: "time", nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dia_atendimento_horario", x => x.id);
                    // With cascade, deleting a dia_atendimento row removes all of its ranges as
                    // well.
                    table.ForeignKey(
                        name: "fk_dia_atendimento_horario_dia_atendimento_iddiaatendimento",
                        column: x => x.iddiaatendimento,
                        principalTable: "dia_atendimento",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Copies one range per open service day into ordem 1. A day marked abre with
            // 08:00–12:00 gives the row (id, 08:00, 12:00, 1). A closed day gets no range, and
            // neither does a day with a null bound or equal bounds such as 08:00–08:00.
            migrationBuilder.Sql(
                """
                INSERT INTO dia_atendimento_horario (
                    iddiaatendimento,
                    horainicio,
                    horafim,
                    ordem
                )
                SELECT
                    id,
                    horainicio,
                    horafim,
                    1
                FROM dia_atendimento
                WHERE abre = true
                  AND horainicio IS NOT NULL
                  AND horafim IS NOT NULL
                  AND horainicio <> horafim;
                """);

            // Uses the same filter and ordem 1 for the weekday calendar rows. Parent ids are
            // unique, so this copy never puts two rows with the same (parent, ordem) pair.
            migrationBuilder.Sql(
                """
                INSERT INTO calendario_dia_semana_horario (
                    idcalendariodiasemana,
                    horainicio,
                    horafim,
                    ordem
                )
                SELECT
                    id,
                    horainicio,
                    horafim,
                    1
                FROM calendario_dia_semana
                WHERE abre = true
                  AND horainicio IS NOT NULL
                  AND horafim IS NOT NULL
                  AND horainicio <> horafim;
                """);

            // Each calendar row can have only one range per ordem value. The copied data already
            // meets this rule, so the index builds without conflict.
            migrationBuilder.CreateIndex(
                name: "ix_calendario_dia_semana_horario_idcalendariodiasemana_ordem",
                table: "calendario_dia_semana_horario",
                columns: new[] { "idcalendariodiasemana", "ordem" },
                unique: true);

            // Applies the same one-range-per-ordem rule to service days.
            migrationBuilder.CreateIndex(
                name: "ix_dia_atendimento_horario_iddiaatendimento_ordem",
                table: "dia_atendimento_horario",
                columns: new[] { "iddiaatendimento", "ordem" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping this table discards every range, including any added after the copy. Each
            // parent row keeps only its own single horainicio/horafim.
            migrationBuilder.DropTable(
                name: "calendario_dia_semana_horario");

            // Neither new table references the other, so they can be dropped in either order.
            migrationBuilder.DropTable(
                name: "dia_atendimento_horario");
        }
    }
}
