/*
 * An EF Core migration that replaces the single group reference on grupo_extra with a link table,
 * so an extra group can belong to several groups. Up drops the old foreign key and index, creates
 * grupo_extra_grupo with its keys and indexes, and copies each grupo_extra row's group into a link
 * row. Only after that copy does it drop the old column. Down drops the link table and restores
 * the column, its index and its foreign key, but copies no data back.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250829111805_AddGrupoExtraGrupo")]
    public partial class AddGrupoExtraGrupo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key is removed before the index it relies on, and both go before the
            // column itself is dropped at the end of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_grupo_extra_grupo_idgrupo",
                table: "grupo_extra");

            migrationBuilder.DropIndex(
                name: "ix_grupo_extra_idgrupo",
                table: "grupo_extra");

            // id is an identity column generated by default, so the INSERT below can omit it and
            // still get an id for each row.
            migrationBuilder.CreateTable(
                name: "grupo_extra_grupo",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idgrupoextra = table.Column<int>(type: "integer", nullable: false),
                    idgrupo = table.Column<int>(type: "integer", nullable: false),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    controle_disponibilidade_produto = table.Column<bool>(type: "boolean", nullable: false),
                    data_created = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    data_updated = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<int>(type: "integer", nullable: false),
                    updated_by = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_grupo_extra_grupo", x => x.id);
                    // With Restrict, a company cannot be deleted while link rows still reference
                    // it.
                    table.ForeignKey(
                        name: "fk_grupo_extra_grupo_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // With Cascade, deleting a grupo_extra also removes all of its link rows.
                    table.ForeignKey(
                        name: "fk_grupo_extra_grupo_grupo_extra_idgrupoextra",
                        column: x => x.idgrupoextra,
                        principalTable: "grupo_extra",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // With Restrict, a group cannot be deleted while it is linked to any extra
                    // group.
                    table.ForeignKey(
                        name: "fk_grupo_extra_grupo_grupo_idgrupo",
                        column: x => x.idgrupo,
                        principalTable: "grupo",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "ix_grupo_extra_grupo_idempresa",
                table: "grupo_extra_grupo",
                column: "idempresa");

            migrationBuilder.CreateIndex(
                name: "ix_grupo_extra_grupo_idgrupo",
                table: "grupo_extra_grupo",
                column: "idgrupo");

            // The unique pair allows each extra group to link to a given group at most once. The
            // copy below cannot break this, since each grupo_extra id yields exactly one row.
            migrationBuilder.CreateIndex(
                name: "ix_grupo_extra_grupo_idgrupoextra_idgrupo",
                table: "grupo_extra_grupo",
                columns: new[] { "idgrupoextra", "idgrupo" },
                unique: true);

            // Existing assignments are carried over as link rows before the column is removed.
            migrationBuilder.Sql(
                "INSERT INTO grupo_extra_grupo (idgrupoextra, idgrupo, idempresa, controle_disponibilidade_produto, data_created, created_by) " +
                "SELECT id, idgrupo, idempresa, FALSE, datacriacao, idusuariocriacao FROM grupo_extra;");

            // The column is dropped only after the INSERT above has read it; in the reverse order,
            // every existing assignment would be lost.
            migrationBuilder.DropColumn(
                name: "idgrupo",
                table: "grupo_extra");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removing the table discards every link, including any extra group that was linked to
            // more than one group.
            migrationBuilder.DropTable(
                name: "grupo_extra_grupo");

            // The column is non-nullable, so existing rows are filled with 0 instead of their
            // former groups.
            migrationBuilder.AddColumn<int>(
                name: "idgrupo",
                table: "grupo_extra",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.CreateIndex(
                name: "ix_grupo_extra_idgrupo",
                table: "grupo_extra",
                column: "idgrupo");

            // With Cascade, deleting a grupo row also deletes the grupo_extra rows that point to
            // it.
            migrationBuilder.AddForeignKey(
                name: "fk_grupo_extra_grupo_idgrupo",
                table: "grupo_extra",
                column: "idgrupo",
                principalTable: "grupo",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
