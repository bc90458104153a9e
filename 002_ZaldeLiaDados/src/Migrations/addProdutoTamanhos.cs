/*
 * Creates three PostgreSQL tables, "Tamanho", "ProdutoTamanho" and "TamanhoDivisao", links them by
 * foreign keys to each other and to the existing empresa_contratante, produto and divisao tables,
 * and indexes every foreign key column. Up creates "Tamanho" first because the other two tables
 * reference it, and adds the indexes only after all three tables exist. Down drops the two
 * referencing tables before "Tamanho", so no foreign key points at a table that is already gone.
 * Every table carries the same company id and creation/alteration audit columns, with only the
 * alteration columns nullable.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class addProdutoTamanhos : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IdentityByDefaultColumn makes id a GENERATED BY DEFAULT identity, so the database
            // assigns ids but an insert may still supply one explicitly.
            migrationBuilder.CreateTable(
                name: "Tamanho",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    nome = table.Column<string>(type: "text", nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false),
                    ativo = table.Column<bool>(type: "boolean", nullable: false),
                    datacriacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dataalteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuariocriacao = table.Column<int>(type: "integer", nullable: false),
                    idusuarioalteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_tamanho", x => x.id);
                    // Restrict makes PostgreSQL reject deleting an empresa_contratante row while
                    // any "Tamanho" row still points at it.
                    table.ForeignKey(
                        name: "fk_tamanho_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row pairs one produto with one "Tamanho" and carries its own valor and ordem.
            // No unique constraint covers idproduto and idtamanho, so the same pair can appear
            // more than once.
            migrationBuilder.CreateTable(
                name: "ProdutoTamanho",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    idproduto = table.Column<int>(type: "integer", nullable: false),
                    idtamanho = table.Column<int>(type: "integer", nullable: false),
                    valor = table.Column<decimal>(type: "numeric", nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false),
                    datacriacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dataalteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuariocriacao = table.Column<int>(type: "integer", nullable: false),
                    idusuarioalteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_produtotamanho", x => x.id);
                    // Restrict here means an empresa_contratante row cannot be deleted while
                    // ProdutoTamanho rows reference it, even though deleting a produto would
                    // remove them.
                    table.ForeignKey(
                        name: "fk_produtotamanho_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade deletes a produto's ProdutoTamanho rows along with the produto. If
                    // another Restrict key still blocks that delete, the whole statement fails and
                    // nothing is removed.
                    table.ForeignKey(
                        name: "fk_produtotamanho_produto_idproduto",
                        column: x => x.idproduto,
                        principalTable: "produto",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict blocks deleting a "Tamanho" row that any ProdutoTamanho row still
                    // uses. This also overrides the cascade from TamanhoDivisao: a "Tamanho"
                    // referenced by one product cannot be deleted, and its TamanhoDivisao rows
                    // stay too.
                    table.ForeignKey(
                        name: "fk_produtotamanho_tamanho_idtamanho",
                        column: x => x.idtamanho,
                        principalTable: "Tamanho",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Links a divisao to a "Tamanho" with its own ativo flag. Like ProdutoTamanho, it has
            // no uniqueness on the (iddivisao, idtamanho) pair.
            migrationBuilder.CreateTable(
                name: "TamanhoDivisao",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    iddivisao = table.Column<int>(type: "integer", nullable: false),
                    idtamanho = table.Column<int>(type: "integer", nullable: false),
                    ativo = table.Column<bool>(type: "boolean", nullable: false),
                    datacriacao = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dataalteracao = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuariocriacao = table.Column<int>(type: "integer", nullable: false),
                    idusuarioalteracao = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_tamanhodivisao", x => x.id);
                    // Restrict prevents deleting a divisao that still has TamanhoDivisao rows, so
                    // those rows must be removed first.
                    table.ForeignKey(
                        name: "fk_tamanhodivisao_divisao_iddivisao",
                        column: x => x.iddivisao,
                        principalTable: "divisao",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_tamanhodivisao_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade removes a "Tamanho"'s division links automatically when it is
                    // deleted. For example, deleting a "Tamanho" with two TamanhoDivisao rows and
                    // no ProdutoTamanho rows deletes all three rows in one statement.
                    table.ForeignKey(
                        name: "fk_tamanhodivisao_tamanho_idtamanho",
                        column: x => x.idtamanho,
                        principalTable: "Tamanho",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PostgreSQL does not index foreign key columns on its own. These indexes serve
            // lookups by each key, as well as the checks the database runs on the referencing rows
            // when a parent row is deleted under Restrict or Cascade.
            migrationBuilder.CreateIndex(
                name: "ix_produtotamanho_idempresa",
                table: "ProdutoTamanho",
                column: "idempresa");

            migrationBuilder.CreateIndex(
                name: "ix_produtotamanho_idproduto",
                table: "ProdutoTamanho",
                column: "idproduto");

            migrationBuilder.CreateIndex(
                name: "ix_produtotamanho_idtamanho",
                table: "ProdutoTamanho",
                column: "idtamanho");

            migrationBuilder.CreateIndex(
                name: "ix_tamanho_idempresa",
                table: "Tamanho",
                column: "idempresa");

            migrationBuilder.CreateIndex(
                name: "ix_tamanhodivisao_iddivisao",
                table: "TamanhoDivisao",
                column: "iddivisao");

            migrationBuilder.CreateIndex(
                name: "ix_tamanhodivisao_idempresa",
                table: "TamanhoDivisao",
                column: "idempresa");

            migrationBuilder.CreateIndex(
                name: "ix_tamanhodivisao_idtamanho",
                table: "TamanhoDivisao",
                column: "idtamanho");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // ProdutoTamanho and TamanhoDivisao must go first because both hold foreign keys to
            // "Tamanho". Dropping "Tamanho" first would fail on those constraints. Dropping a
            // table also removes its indexes and constraints, so Down has no separate index drops.
            migrationBuilder.DropTable(
                name: "ProdutoTamanho");

            migrationBuilder.DropTable(
                name: "TamanhoDivisao");

            migrationBuilder.DropTable(
                name: "Tamanho");
        }
    }
}
