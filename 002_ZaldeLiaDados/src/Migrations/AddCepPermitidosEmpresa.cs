/*
 * Adds the cep_empresa table, which holds a list of postal-code strings for each company, with
 * creation and change audit columns that point at usuario. Up creates the table with its primary
 * key and three foreign keys. It then adds a unique index on (idempresa, cep) and plain indexes on
 * the two user columns. Down drops the table again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddCepPermitidosEmpresa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // cep is capped at 10 characters, so the database rejects a longer string instead of
            // truncating it.
            migrationBuilder.CreateTable(
                name: "cep_empresa",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    cep = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    datacriacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dataalteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuariocriacao = table.Column<int>(type: "integer", nullable: false),
                    idusuarioalteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cep_empresa", x => x.id);
                    // Cascade means deleting a company row also deletes all of its cep rows.
                    table.ForeignKey(
                        name: "fk_cep_empresa_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict blocks deleting a usuario who is still recorded as a row's last
                    // editor. The column is nullable, so rows that were never edited hold null
                    // here.
                    table.ForeignKey(
                        name: "fk_cep_empresa_usuario_idusuarioalteracao",
                        column: x => x.idusuarioalteracao,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // The creator column is required, so every row must name an existing usuario,
                    // and Restrict keeps that user from being deleted while referenced.
                    table.ForeignKey(
                        name: "fk_cep_empresa_usuario_idusuariocriacao",
                        column: x => x.idusuariocriacao,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each company can list a given cep only once. A second ("12345-678", company 5)
            // insert fails, but company 6 may still hold the same cep.
            migrationBuilder.CreateIndex(
                name: "ix_cep_empresa_idempresa_cep",
                table: "cep_empresa",
                columns: new[] { "idempresa", "cep" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "ix_cep_empresa_idusuarioalteracao",
                table: "cep_empresa",
                column: "idusuarioalteracao");

            migrationBuilder.CreateIndex(
                name: "ix_cep_empresa_idusuariocriacao",
                table: "cep_empresa",
                column: "idusuariocriacao");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its indexes and foreign keys, so no separate drop
            // steps are needed.
            migrationBuilder.DropTable(
                name: "cep_empresa");
        }
    }
}
