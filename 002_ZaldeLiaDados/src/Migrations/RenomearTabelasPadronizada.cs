/*
 * Renames the Tamanho, TamanhoDivisao and ProdutoTamanho tables to lowercase snake_case names,
 * renames their indexes and key constraints to match, and adds a grupo_tamanho table that links
 * grupo to tamanho. Up drops the foreign and primary keys of the two link tables first. It then
 * renames the tables and indexes, re-adds the keys under the new names, creates grupo_tamanho, and
 * finally re-creates the foreign keys against the renamed tables. Down undoes these steps in
 * mirrored order. After Up, the schema matches the model that BuildTargetModel describes.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class RenomearTabelasPadronizada : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // PostgreSQL does not rename constraints when a table is renamed, so these three keys
            // would keep names based on the old table. They are dropped here and recreated under
            // new names near the end of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_produtotamanho_empresa_contratante_idempresa",
                table: "ProdutoTamanho");

            migrationBuilder.DropForeignKey(
                name: "fk_produtotamanho_produto_idproduto",
                table: "ProdutoTamanho");

            migrationBuilder.DropForeignKey(
                name: "fk_produtotamanho_tamanho_idtamanho",
                table: "ProdutoTamanho");

            // This group includes the key that points at Tamanho, which is renamed below. It is
            // re-added later with "tamanho" as its principal table.
            migrationBuilder.DropForeignKey(
                name: "fk_tamanhodivisao_divisao_iddivisao",
                table: "TamanhoDivisao");

            migrationBuilder.DropForeignKey(
                name: "fk_tamanhodivisao_empresa_contratante_idempresa",
                table: "TamanhoDivisao");

            migrationBuilder.DropForeignKey(
                name: "fk_tamanhodivisao_tamanho_idtamanho",
                table: "TamanhoDivisao");

            // Only the two link tables lose their primary keys. Tamanho's key is left as it is,
            // and the target model expects it under the name pk_tamanho.
            migrationBuilder.DropPrimaryKey(
                name: "pk_tamanhodivisao",
                table: "TamanhoDivisao");

            migrationBuilder.DropPrimaryKey(
                name: "pk_produtotamanho",
                table: "ProdutoTamanho");

            // Npgsql quotes identifiers, and quoted names in PostgreSQL are case-sensitive. So
            // "Tamanho" and "tamanho" are different tables, and this rename really changes the
            // name.
            migrationBuilder.RenameTable(
                name: "Tamanho",
                newName: "tamanho");

            migrationBuilder.RenameTable(
                name: "TamanhoDivisao",
                newName: "tamanho_divisao");

            migrationBuilder.RenameTable(
                name: "ProdutoTamanho",
                newName: "produto_tamanho");

            // The index renames run after RenameTable, so they refer to each table by its new
            // name. Index names include the table name, so a rename is needed for them to match
            // the model.
            migrationBuilder.RenameIndex(
                name: "ix_tamanhodivisao_idtamanho",
                table: "tamanho_divisao",
                newName: "ix_tamanho_divisao_idtamanho");

            migrationBuilder.RenameIndex(
                name: "ix_tamanhodivisao_idempresa",
                table: "tamanho_divisao",
                newName: "ix_tamanho_divisao_idempresa");

            migrationBuilder.RenameIndex(
                name: "ix_tamanhodivisao_iddivisao",
                table: "tamanho_divisao",
                newName: "ix_tamanho_divisao_iddivisao");

            migrationBuilder.RenameIndex(
                name: "ix_produtotamanho_idtamanho",
                table: "produto_tamanho",
                newName: "ix_produto_tamanho_idtamanho");

            migrationBuilder.RenameIndex(
                name: "ix_produtotamanho_idproduto",
                table: "produto_tamanho",
                newName: "ix_produto_tamanho_idproduto");

            migrationBuilder.RenameIndex(
                name: "ix_produtotamanho_idempresa",
                table: "produto_tamanho",
                newName: "ix_produto_tamanho_idempresa");

            // The primary keys are re-added on the same id column, now named after the new tables.
            migrationBuilder.AddPrimaryKey(
                name: "pk_tamanho_divisao",
                table: "tamanho_divisao",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_produto_tamanho",
                table: "produto_tamanho",
                column: "id");

            // grupo_tamanho is a new link table between grupo and tamanho. Its id is an identity
            // column, so the database assigns the value when an insert leaves it out.
            migrationBuilder.CreateTable(
                name: "grupo_tamanho",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idgrupo = table.Column<int>(type: "integer", nullable: false),
                    idtamanho = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_grupo_tamanho", x => x.id);
                    // Cascade means deleting a grupo also deletes its grupo_tamanho rows.
                    table.ForeignKey(
                        name: "fk_grupo_tamanho_grupo_idgrupo",
                        column: x => x.idgrupo,
                        principalTable: "grupo",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict means a tamanho row cannot be deleted while any grupo_tamanho row
                    // still references it.
                    table.ForeignKey(
                        name: "fk_grupo_tamanho_tamanho_idtamanho",
                        column: x => x.idtamanho,
                        principalTable: "tamanho",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each grupo can list a given tamanho only once. For example, inserting (idgrupo 3,
            // idtamanho 5) a second time fails on this index. Because idgrupo is the leading
            // column, this index also serves lookups by idgrupo alone.
            migrationBuilder.CreateIndex(
                name: "ix_grupo_tamanho_idgrupo_idtamanho",
                table: "grupo_tamanho",
                columns: new[] { "idgrupo", "idtamanho" },
                unique: true);

            // idtamanho is only the second column of the composite index, so it gets its own index
            // for lookups and checks from the tamanho side.
            migrationBuilder.CreateIndex(
                name: "ix_grupo_tamanho_idtamanho",
                table: "grupo_tamanho",
                column: "idtamanho");

            // The foreign keys are re-created under names based on the new tables. With Restrict,
            // an empresa_contratante row that still has produto_tamanho rows cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_produto_tamanho_empresa_contratante_idempresa",
                table: "produto_tamanho",
                column: "idempresa",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Deleting a produto also deletes its produto_tamanho rows.
            migrationBuilder.AddForeignKey(
                name: "fk_produto_tamanho_produto_idproduto",
                table: "produto_tamanho",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // principalTable now names the renamed "tamanho". This only works because the
            // RenameTable calls above run first.
            migrationBuilder.AddForeignKey(
                name: "fk_produto_tamanho_tamanho_idtamanho",
                table: "produto_tamanho",
                column: "idtamanho",
                principalTable: "tamanho",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // A divisao row that is still referenced by tamanho_divisao rows cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_tamanho_divisao_divisao_iddivisao",
                table: "tamanho_divisao",
                column: "iddivisao",
                principalTable: "divisao",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_tamanho_divisao_empresa_contratante_idempresa",
                table: "tamanho_divisao",
                column: "idempresa",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Deleting a tamanho removes its tamanho_divisao rows through this cascade. The delete
            // still fails, however, if produto_tamanho or grupo_tamanho rows reference that
            // tamanho, because both of those keys use Restrict.
            migrationBuilder.AddForeignKey(
                name: "fk_tamanho_divisao_tamanho_idtamanho",
                table: "tamanho_divisao",
                column: "idtamanho",
                principalTable: "tamanho",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down starts by dropping the foreign keys under their new names, mirroring the order
            // used at the start of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_produto_tamanho_empresa_contratante_idempresa",
                table: "produto_tamanho");

            migrationBuilder.DropForeignKey(
                name: "fk_produto_tamanho_produto_idproduto",
                table: "produto_tamanho");

            migrationBuilder.DropForeignKey(
                name: "fk_produto_tamanho_tamanho_idtamanho",
                table: "produto_tamanho");

            migrationBuilder.DropForeignKey(
                name: "fk_tamanho_divisao_divisao_iddivisao",
                table: "tamanho_divisao");

            migrationBuilder.DropForeignKey(
                name: "fk_tamanho_divisao_empresa_contratante_idempresa",
                table: "tamanho_divisao");

            migrationBuilder.DropForeignKey(
                name: "fk_tamanho_divisao_tamanho_idtamanho",
                table: "tamanho_divisao");

            // grupo_tamanho is dropped before tamanho is renamed back, which also removes its
            // foreign key to tamanho. Any rows stored in grupo_tamanho are lost on rollback.
            migrationBuilder.DropTable(
                name: "grupo_tamanho");

            // These primary keys are dropped so they can be re-added under the old names after the
            // tables are renamed back.
            migrationBuilder.DropPrimaryKey(
                name: "pk_tamanho_divisao",
                table: "tamanho_divisao");

            migrationBuilder.DropPrimaryKey(
                name: "pk_produto_tamanho",
                table: "produto_tamanho");

            // This restores the mixed-case names, reversing the three RenameTable calls in Up.
            migrationBuilder.RenameTable(
                name: "tamanho",
                newName: "Tamanho");

            migrationBuilder.RenameTable(
                name: "tamanho_divisao",
                newName: "TamanhoDivisao");

            migrationBuilder.RenameTable(
                name: "produto_tamanho",
                newName: "ProdutoTamanho");

            // By this point the tables already have their old names again, so each index is
            // addressed through "TamanhoDivisao" or "ProdutoTamanho".
            migrationBuilder.RenameIndex(
                name: "ix_tamanho_divisao_idtamanho",
                table: "TamanhoDivisao",
                newName: "ix_tamanhodivisao_idtamanho");

            migrationBuilder.RenameIndex(
                name: "ix_tamanho_divisao_idempresa",
                table: "TamanhoDivisao",
                newName: "ix_tamanhodivisao_idempresa");

            migrationBuilder.RenameIndex(
                name: "ix_tamanho_divisao_iddivisao",
                table: "TamanhoDivisao",
                newName: "ix_tamanhodivisao_iddivisao");

            migrationBuilder.RenameIndex(
                name: "ix_produto_tamanho_idtamanho",
                table: "ProdutoTamanho",
                newName: "ix_produtotamanho_idtamanho");

            migrationBuilder.RenameIndex(
                name: "ix_produto_tamanho_idproduto",
                table: "ProdutoTamanho",
                newName: "ix_produtotamanho_idproduto");

            migrationBuilder.RenameIndex(
                name: "ix_produto_tamanho_idempresa",
                table: "ProdutoTamanho",
                newName: "ix_produtotamanho_idempresa");

            // The primary keys return to their earlier names on the same id column.
            migrationBuilder.AddPrimaryKey(
                name: "pk_tamanhodivisao",
                table: "TamanhoDivisao",
                column: "id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_produtotamanho",
                table: "ProdutoTamanho",
                column: "id");

            // The referenced tables empresa_contratante, produto and divisao keep their lowercase
            // names, because this migration never renames them.
            migrationBuilder.AddForeignKey(
                name: "fk_produtotamanho_empresa_contratante_idempresa",
                table: "ProdutoTamanho",
                column: "idempresa",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_produtotamanho_produto_idproduto",
                table: "ProdutoTamanho",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // The principal here is the restored mixed-case "Tamanho", which must already exist
            // under that name when this runs.
            migrationBuilder.AddForeignKey(
                name: "fk_produtotamanho_tamanho_idtamanho",
                table: "ProdutoTamanho",
                column: "idtamanho",
                principalTable: "Tamanho",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_tamanhodivisao_divisao_iddivisao",
                table: "TamanhoDivisao",
                column: "iddivisao",
                principalTable: "divisao",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_tamanhodivisao_empresa_contratante_idempresa",
                table: "TamanhoDivisao",
                column: "idempresa",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Only this key and the one at 2266 point at "Tamanho". The cascade from tamanho to
            // its division rows is restored, just as in Up.
            migrationBuilder.AddForeignKey(
                name: "fk_tamanhodivisao_tamanho_idtamanho",
                table: "TamanhoDivisao",
                column: "idtamanho",
                principalTable: "Tamanho",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
