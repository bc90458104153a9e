/*
 * Adds to the PostgreSQL schema the tables behind comandas (numbered tabs tied to a company and
 * optionally a mesa, a store client and opening/closing users), their payments and a per-company
 * numbering counter. It then links existing pedido rows to a comanda and adds a numbering-mode
 * column to empresa_contratante. Steps run in dependency order: columns first, then comandas, the
 * counter table, and comandas_pagamentos, which references comandas. Indexes come next, and the
 * pedido foreign key comes last, once its principal table exists. Filtered unique indexes, rather
 * than application code, hold the numbering and one-per-mesa rules.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260811010338_FeatureComandasMesasCaixa")]
    public partial class FeatureComandasMesasCaixa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so every pedido already stored stays valid with no comanda; the key to
            // comandas is only added at the end of Up, after that table exists.
            migrationBuilder.AddColumn<long>(
                name: "idcomanda",
                table: "pedido",
                type: "bigint",
                nullable: true);

            // Non-nullable with default 0, so existing empresa_contratante rows get 0, a value
            // that neither filtered numbering index below (filters 1 and 2) matches.
            migrationBuilder.AddColumn<int>(
                name: "tiponumeracaocomanda",
                table: "empresa_contratante",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Money columns use numeric(12,2), giving exact decimals up to 10 integer digits; the
            // id uses IdentityByDefaultColumn, so the database fills it unless an insert supplies
            // an explicit value.
            migrationBuilder.CreateTable(
                name: "comandas",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    numero = table.Column<long>(type: "bigint", nullable: false),
                    dataoperacional = table.Column<DateOnly>(type: "date", nullable: true),
                    tiponumeracao = table.Column<int>(type: "integer", nullable: false),
                    situacao = table.Column<int>(type: "integer", nullable: false),
                    idmesa = table.Column<int>(type: "integer", nullable: true),
                    idclienteloja = table.Column<int>(type: "integer", nullable: true),
                    nomecliente = table.Column<string>(type: "text", nullable: true),
                    telefonecliente = table.Column<string>(type: "text", nullable: true),
                    aberturaem = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    fechamentoem = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuarioabertura = table.Column<int>(type: "integer", nullable: false),
                    idusuariofechamento = table.Column<int>(type: "integer", nullable: true),
                    valorsubtotal = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valordesconto = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valortaxaentrega = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valortotal = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    empresaid = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_comandas", x => x.id);
                    // Only forbids negatives; it does not tie valortotal to subtotal, desconto and
                    // taxa, so that arithmetic must be kept wherever rows are written.
                    table.CheckConstraint("ck_comandas_valores", "valorsubtotal >= 0 AND valordesconto >= 0 AND valortaxaentrega >= 0 AND valortotal >= 0");
                    // Deleting a cliente_loja keeps its comandas and just clears idclienteloja,
                    // which is why that column is nullable.
                    table.ForeignKey(
                        name: "fk_comandas_cliente_loja_idclienteloja",
                        column: x => x.idclienteloja,
                        principalTable: "cliente_loja",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Two separate keys reach empresa_contratante: this one, through empresaid,
                    // deletes comandas with the company, while the one below, through idempresa,
                    // refuses the delete.
                    table.ForeignKey(
                        name: "fk_comandas_empresa_contratante_empresaid",
                        column: x => x.empresaid,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "fk_comandas_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Restrict means a mesa cannot be deleted while any comanda, open or closed,
                    // still references it.
                    table.ForeignKey(
                        name: "fk_comandas_mesa_idmesa",
                        column: x => x.idmesa,
                        principalTable: "mesa",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Both user keys are Restrict, so a usuario who opened or closed any comanda
                    // cannot be deleted; idusuariofechamento is nullable because it is only filled
                    // on closing.
                    table.ForeignKey(
                        name: "fk_comandas_usuario_idusuarioabertura",
                        column: x => x.idusuarioabertura,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_comandas_usuario_idusuariofechamento",
                        column: x => x.idusuariofechamento,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Holds the running numbers per company: numeroatual for a continuing sequence, and
            // numerodiaatual with dataoperacional for a number that belongs to one operational
            // date.
            migrationBuilder.CreateTable(
                name: "contadores_comanda_empresa",
                columns: table => new
                {
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    numeroatual = table.Column<long>(type: "bigint", nullable: false),
                    dataoperacional = table.Column<DateOnly>(type: "date", nullable: true),
                    numerodiaatual = table.Column<long>(type: "bigint", nullable: false),
                    empresaid = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The key is idempresa itself, so each company has at most one counter row.
                    table.PrimaryKey("pk_contadores_comanda_empresa", x => x.idempresa);
                    table.ForeignKey(
                        name: "fk_contadores_comanda_empresa_empresa_contratante_empresaid",
                        column: x => x.empresaid,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Both keys to empresa_contratante cascade, so the counter row disappears with
                    // its company either way.
                    table.ForeignKey(
                        name: "fk_contadores_comanda_empresa_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Payments lines for a comanda; ordem records their sequence within it and meio is
            // free text with no constraint on its values.
            migrationBuilder.CreateTable(
                name: "comandas_pagamentos",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idcomanda = table.Column<long>(type: "bigint", nullable: false),
                    meio = table.Column<string>(type: "text", nullable: false),
                    valor = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valorrecebido = table.Column<decimal>(type: "numeric(12,2)", nullable: true),
                    troco = table.Column<decimal>(type: "numeric(12,2)", nullable: true),
                    recebidoem = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_comandas_pagamentos", x => x.id);
                    // Example: valor 30, valorrecebido 50, troco 20 passes; valorrecebido 20 fails
                    // because it is below valor; valor 0 fails. Troco is only checked for being
                    // non-negative, not against valorrecebido minus valor.
                    table.CheckConstraint("ck_comandas_pagamentos_valores", "valor > 0 AND (valorrecebido IS NULL OR valorrecebido >= valor) AND (troco IS NULL OR troco >= 0)");
                    // Cascade: deleting a comanda removes its payments with it.
                    table.ForeignKey(
                        name: "fk_comandas_pagamentos_comandas_idcomanda",
                        column: x => x.idcomanda,
                        principalTable: "comandas",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Supports the pedido-to-comanda key added at the end and lookups of pedidos by
            // comanda.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_idcomanda",
                table: "pedido",
                column: "idcomanda");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_empresaid",
                table: "comandas",
                column: "empresaid");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_idclienteloja",
                table: "comandas",
                column: "idclienteloja");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_idmesa",
                table: "comandas",
                column: "idmesa");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_idusuarioabertura",
                table: "comandas",
                column: "idusuarioabertura");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_idusuariofechamento",
                table: "comandas",
                column: "idusuariofechamento");

            // Only rows with tiponumeracao 1 are checked: numero must be unique per company and
            // operational date, so number 5 may appear again on the next date. PostgreSQL treats
            // NULLs as distinct in unique indexes, so rows with a null dataoperacional never
            // collide here.
            migrationBuilder.CreateIndex(
                name: "ux_comandas_empresa_data_numero",
                table: "comandas",
                columns: new[] { "idempresa", "dataoperacional", "numero" },
                unique: true,
                filter: "tiponumeracao = 1");

            // Allows at most one comanda with situacao 1 per company and mesa; rows with no mesa,
            // or with any other situacao, are not limited. A second insert with the same idempresa
            // and idmesa and situacao 1 fails with a unique violation.
            migrationBuilder.CreateIndex(
                name: "ux_comandas_empresa_mesa_aberta",
                table: "comandas",
                columns: new[] { "idempresa", "idmesa" },
                unique: true,
                filter: "situacao = 1 AND idmesa IS NOT NULL");

            // Only rows with tiponumeracao 2 are checked: numero must be unique per company across
            // all dates. Rows with other tiponumeracao values, such as the 0 default used for
            // companies, are covered by neither numbering index.
            migrationBuilder.CreateIndex(
                name: "ux_comandas_empresa_numero_sequencial",
                table: "comandas",
                columns: new[] { "idempresa", "numero" },
                unique: true,
                filter: "tiponumeracao = 2");

            migrationBuilder.CreateIndex(
                name: "ix_comandas_pagamentos_comanda",
                table: "comandas_pagamentos",
                column: "idcomanda");

            migrationBuilder.CreateIndex(
                name: "ix_contadores_comanda_empresa_empresaid",
                table: "contadores_comanda_empresa",
                column: "empresaid");

            // Restrict on pedido means a comanda that still has pedidos cannot be deleted, which
            // also blocks the payment cascade above for it; pedidos must be detached or removed
            // first.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_comandas_idcomanda",
                table: "pedido",
                column: "idcomanda",
                principalTable: "comandas",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
