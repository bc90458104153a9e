/*
 * Converts the combo image schema from one image per company to one image per combo, with a
 * separate per-company group image table. Up renames the combo_imagem columns to snake_case and
 * adds a permission flag to empresa_contratante. It also adds combo link and audit columns and
 * creates combo_grupo_imagem. It then copies each company's newest image into that table and
 * empties combo_imagem before adding the indexes and foreign key that need the new shape. Down
 * reverses the schema steps in dependency order, but it does not bring back data that Up moved or
 * deleted.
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
    [Migration("20260807182055_AdicionarPermiteImagemComboESepararImagensCombo")]
    public partial class AdicionarPermiteImagemComboESepararImagensCombo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The unique index on the company column has to go first, because a company can have
            // several combos and each combo gets its own image row.
            migrationBuilder.DropIndex(
                name: "ux_combo_imagem_idempresa",
                table: "combo_imagem");

            migrationBuilder.RenameColumn(
                name: "nomearquivo",
                table: "combo_imagem",
                newName: "nome_arquivo");

            migrationBuilder.RenameColumn(
                name: "idusuariocriacao",
                table: "combo_imagem",
                newName: "id_usuario_criacao");

            migrationBuilder.RenameColumn(
                name: "idempresa",
                table: "combo_imagem",
                newName: "id_empresa");

            migrationBuilder.RenameColumn(
                name: "datacriacao",
                table: "combo_imagem",
                newName: "data_criacao");

            migrationBuilder.RenameColumn(
                name: "caminhoarquivo",
                table: "combo_imagem",
                newName: "caminho_arquivo");

            // Existing companies get false, so the feature stays off until it is enabled per
            // company.
            migrationBuilder.AddColumn<bool>(
                name: "permite_imagem_combo",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<DateTime>(
                name: "data_alteracao",
                table: "combo_imagem",
                type: "timestamp with time zone",
                nullable: true);

            // Existing rows get 0 only to satisfy NOT NULL. They are deleted further down, before
            // the foreign key to combo is added, so this value never has to match a combo.
            migrationBuilder.AddColumn<int>(
                name: "id_combo",
                table: "combo_imagem",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "id_usuario_alteracao",
                table: "combo_imagem",
                type: "integer",
                nullable: true);

            // combo_grupo_imagem has the same columns as the renamed combo_imagem except id_combo,
            // so its images belong only to a company.
            migrationBuilder.CreateTable(
                name: "combo_grupo_imagem",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    id_empresa = table.Column<int>(type: "integer", nullable: false),
                    nome_arquivo = table.Column<string>(type: "text", nullable: false),
                    caminho_arquivo = table.Column<string>(type: "text", nullable: false),
                    data_criacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    id_usuario_criacao = table.Column<int>(type: "integer", nullable: false),
                    data_alteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    id_usuario_alteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_combo_grupo_imagem", x => x.id);
                });

            // Migração de dados: converte a imagem única por empresa para o novo grupo
            // de imagens das combos.
            migrationBuilder.Sql(@"INSERT INTO combo_grupo_imagem (
    id_empresa,
    nome_arquivo,
    caminho_arquivo,
    data_criacao,
    id_usuario_criacao
)
SELECT DISTINCT ON (id_empresa)
    id_empresa,
    nome_arquivo,
    caminho_arquivo,
    data_criacao,
    id_usuario_criacao
FROM combo_imagem
WHERE nome_arquivo IS NOT NULL
  AND caminho_arquivo IS NOT NULL
ORDER BY id_empresa, data_criacao DESC, id DESC;");

            // The INSERT above must run after the renames, because it uses the new column names,
            // and before this DELETE. DISTINCT ON with ORDER BY id_empresa, data_criacao DESC, id
            // DESC keeps one row per company: the newest one, with ties going to the highest id.
            // For example, if company 5 has rows with id 3 and id 7 and equal data_criacao, only
            // row 7 is copied. Emptying the table clears the old per-company rows so the combo
            // index and foreign key below can be built.
            migrationBuilder.Sql("DELETE FROM combo_imagem;");

            migrationBuilder.CreateIndex(
                name: "ix_combo_imagem_idempresa",
                table: "combo_imagem",
                column: "id_empresa");

            // This index allows at most one image per combo.
            migrationBuilder.CreateIndex(
                name: "ux_combo_imagem_id_combo",
                table: "combo_imagem",
                column: "id_combo",
                unique: true);

            // The DISTINCT ON copy yields at most one row per company, so this unique index builds
            // on the migrated data.
            migrationBuilder.CreateIndex(
                name: "ux_combo_grupo_imagem_id_empresa",
                table: "combo_grupo_imagem",
                column: "id_empresa",
                unique: true);

            // With cascade, deleting a combo also deletes its image row.
            migrationBuilder.AddForeignKey(
                name: "fk_combo_imagem_combo_id_combo",
                table: "combo_imagem",
                column: "id_combo",
                principalTable: "combo",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key depends on id_combo, so it is dropped before that column is removed
            // below.
            migrationBuilder.DropForeignKey(
                name: "fk_combo_imagem_combo_id_combo",
                table: "combo_imagem");

            // Dropping the table discards all group images; none are copied back into
            // combo_imagem.
            migrationBuilder.DropTable(
                name: "combo_grupo_imagem");

            // The indexes on the new columns are dropped before those columns are removed or
            // renamed.
            migrationBuilder.DropIndex(
                name: "ix_combo_imagem_idempresa",
                table: "combo_imagem");

            migrationBuilder.DropIndex(
                name: "ux_combo_imagem_id_combo",
                table: "combo_imagem");

            migrationBuilder.DropColumn(
                name: "permite_imagem_combo",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "data_alteracao",
                table: "combo_imagem");

            migrationBuilder.DropColumn(
                name: "id_combo",
                table: "combo_imagem");

            migrationBuilder.DropColumn(
                name: "id_usuario_alteracao",
                table: "combo_imagem");

            migrationBuilder.RenameColumn(
                name: "nome_arquivo",
                table: "combo_imagem",
                newName: "nomearquivo");

            migrationBuilder.RenameColumn(
                name: "id_usuario_criacao",
                table: "combo_imagem",
                newName: "idusuariocriacao");

            migrationBuilder.RenameColumn(
                name: "id_empresa",
                table: "combo_imagem",
                newName: "idempresa");

            migrationBuilder.RenameColumn(
                name: "data_criacao",
                table: "combo_imagem",
                newName: "datacriacao");

            migrationBuilder.RenameColumn(
                name: "caminho_arquivo",
                table: "combo_imagem",
                newName: "caminhoarquivo");

            // This runs after the renames because it names the old idempresa column. It restores
            // the earlier schema's rule of one image per company.
            migrationBuilder.CreateIndex(
                name: "ux_combo_imagem_idempresa",
                table: "combo_imagem",
                column: "idempresa",
                unique: true);
        }
    }
}
