/*
 * Creates the grupo_divisao table, which links a divisao row to a grupo row and carries company,
 * active-flag and audit columns; Down removes it again. Only iddivisao and idgrupo get foreign
 * keys here, and the two indexes cover exactly those columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddGrupoDivisao : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id column uses identity-by-default, so PostgreSQL generates it unless an insert
            // supplies one.
            migrationBuilder.CreateTable(
                name: "grupo_divisao",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    iddivisao = table.Column<int>(type: "integer", nullable: false),
                    idgrupo = table.Column<int>(type: "integer", nullable: false),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    ativo = table.Column<bool>(type: "boolean", nullable: false),
                    datacriacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dataalteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuariocriacao = table.Column<int>(type: "integer", nullable: false),
                    idusuarioalteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_grupo_divisao", x => x.id);
                    // Deleting a divisao row also deletes every grupo_divisao row that points to
                    // it.
                    table.ForeignKey(
                        name: "fk_grupo_divisao_divisao_iddivisao",
                        column: x => x.iddivisao,
                        principalTable: "divisao",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict makes deleting a grupo fail while any grupo_divisao row still
                    // references it, so those links must be removed first.
                    table.ForeignKey(
                        name: "fk_grupo_divisao_grupo_idgrupo",
                        column: x => x.idgrupo,
                        principalTable: "grupo",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes on the two foreign-key columns serve lookups by divisao or grupo.
            migrationBuilder.CreateIndex(
                name: "ix_grupo_divisao_iddivisao",
                table: "grupo_divisao",
                column: "iddivisao");

            migrationBuilder.CreateIndex(
                name: "ix_grupo_divisao_idgrupo",
                table: "grupo_divisao",
                column: "idgrupo");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its keys and indexes, so no separate drops are
            // needed, but all link rows are lost.
            migrationBuilder.DropTable(
                name: "grupo_divisao");
        }
    }
}
