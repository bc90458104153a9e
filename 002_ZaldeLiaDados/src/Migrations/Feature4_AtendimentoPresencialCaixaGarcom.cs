/*
 * Extends a PostgreSQL schema through Entity Framework Core for in-person service: it adds an
 * integer origem column to pedido, then creates atendimentos_presenciais and two child tables that
 * record payments and linked orders. Up runs its steps in order. The parent table comes before the
 * children because their foreign keys point at it, and every index comes after the table it
 * covers. Check constraints and filtered unique indexes enforce most of the data rules in the
 * database itself, so application code that breaks them gets an error on SaveChanges.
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
    [Migration("20260809154413_Feature4_AtendimentoPresencialCaixaGarcom")]
    public partial class Feature4_AtendimentoPresencialCaixaGarcom : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so existing pedido rows need a value; each one gets 0
            // through the default, and inserts that omit origem also get 0.
            migrationBuilder.AddColumn<int>(
                name: "origem",
                table: "pedido",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // id is an identity by default column, so PostgreSQL generates it unless an insert
            // supplies a value explicitly. Money columns use numeric(12,2), which allows at most
            // 9999999999.99 and rounds extra decimals, so 12.345 is stored as 12.35. numeropessoas
            // falls back to 1 only when an insert leaves that column out.
            migrationBuilder.CreateTable(
                name: "atendimentos_presenciais",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    tipo = table.Column<int>(type: "integer", nullable: false),
                    status = table.Column<int>(type: "integer", nullable: false),
                    idmesa = table.Column<int>(type: "integer", nullable: true),
                    numerocomanda = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: true),
                    idclienteloja = table.Column<int>(type: "integer", nullable: true),
                    dataabertura = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    datafechamento = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    idusuarioabertura = table.Column<int>(type: "integer", nullable: false),
                    idusuariofechamento = table.Column<int>(type: "integer", nullable: true),
                    valortotal = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    numeropessoas = table.Column<int>(type: "integer", nullable: false, defaultValue: 1)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_atendimentos_presenciais", x => x.id);
                    // tipo decides which reference column is filled. Type 1 needs both idmesa and
                    // numerocomanda null, type 2 needs idmesa only, and type 3 needs numerocomanda
                    // only. For example, tipo 2 with idmesa 7 and a null comanda passes, while
                    // tipo 1 with idmesa 7, or tipo 4 with anything, is rejected. idclienteloja is
                    // not part of this rule.
                    table.CheckConstraint(
                        name: "ck_atendimentos_presenciais_tipo_referencia",
                        sql: "(tipo = 1 AND idmesa IS NULL AND numerocomanda IS NULL) OR (tipo = 2 AND idmesa IS NOT NULL AND numerocomanda IS NULL) OR (tipo = 3 AND idmesa IS NULL AND numerocomanda IS NOT NULL)");
                    // A total of 0 passes, but any negative total makes the insert or update fail.
                    table.CheckConstraint(
                        name: "ck_atendimentos_presenciais_valor_total",
                        sql: "valortotal >= 0");
                    // Deleting a cliente_loja row does not block the delete: it clears
                    // idclienteloja on its atendimentos and leaves them in place.
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_cliente_loja_idclienteloja",
                        column: x => x.idclienteloja,
                        principalTable: "cliente_loja",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // With Restrict, an empresa, mesa or usuario that is still referenced by an
                    // atendimento cannot be deleted. Those rows have to be removed or repointed
                    // first.
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_mesa_idmesa",
                        column: x => x.idmesa,
                        principalTable: "mesa",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_usuario_idusuarioabertura",
                        column: x => x.idusuarioabertura,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_usuario_idusuariofechamento",
                        column: x => x.idusuariofechamento,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Depends on atendimentos_presenciais, which must already exist at this point. Each
            // row is one payment toward one atendimento, together with the user who recorded it.
            migrationBuilder.CreateTable(
                name: "atendimentos_presenciais_pagamentos",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idatendimentopresencial = table.Column<long>(type: "bigint", nullable: false),
                    metodo = table.Column<string>(type: "character varying(60)", maxLength: 60, nullable: false),
                    valor = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valorrecebido = table.Column<decimal>(type: "numeric(12,2)", nullable: true),
                    troco = table.Column<decimal>(type: "numeric(12,2)", nullable: true),
                    datahora = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    idusuario = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_atendimentos_presenciais_pagamentos", x => x.id);
                    // Each amount is checked on its own: valor must be at least zero, and
                    // valorrecebido and troco may be null or at least zero. For example, valor 50,
                    // valorrecebido 100 and troco 50 pass, while troco -1 fails. The constraint
                    // does not relate troco to valorrecebido minus valor.
                    table.CheckConstraint(
                        name: "ck_atendimentos_presenciais_pagamentos_valores",
                        sql: "valor >= 0 AND (valorrecebido IS NULL OR valorrecebido >= 0) AND (troco IS NULL OR troco >= 0)");
                    // The name ends in a tilde because it was cut short to fit PostgreSQL's
                    // 63-byte limit on identifiers. Deleting an atendimento removes all of its
                    // payment rows along with it.
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_pagamentos_atendimentos_presenciai~",
                        column: x => x.idatendimentopresencial,
                        principalTable: "atendimentos_presenciais",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_pagamentos_usuario_idusuario",
                        column: x => x.idusuario,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Link table between an atendimento and existing pedido rows, recording who added each
            // order and when.
            migrationBuilder.CreateTable(
                name: "atendimentos_presenciais_pedidos",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idatendimentopresencial = table.Column<long>(type: "bigint", nullable: false),
                    idpedido = table.Column<int>(type: "integer", nullable: false),
                    idusuariolancamento = table.Column<int>(type: "integer", nullable: false),
                    datahora = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_atendimentos_presenciais_pedidos", x => x.id);
                    // Cascade removes only the link rows when an atendimento is deleted; the
                    // pedido rows themselves remain.
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_pedidos_atendimentos_presenciais_i~",
                        column: x => x.idatendimentopresencial,
                        principalTable: "atendimentos_presenciais",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict prevents deleting a pedido while a link row still points at it.
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_pedidos_pedido_idpedido",
                        column: x => x.idpedido,
                        principalTable: "pedido",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_atendimentos_presenciais_pedidos_usuario_idusuariolancamento",
                        column: x => x.idusuariolancamento,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // idempresa is the leading column, so this index serves lookups by company alone as
            // well as lookups by company and status.
            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_empresa_status",
                table: "atendimentos_presenciais",
                columns: new[] { "idempresa", "status" });

            // PostgreSQL does not index foreign key columns by itself. These single-column indexes
            // support joins and the reference checks that run when a referenced row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_idclienteloja",
                table: "atendimentos_presenciais",
                column: "idclienteloja");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_idmesa",
                table: "atendimentos_presenciais",
                column: "idmesa");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_idusuarioabertura",
                table: "atendimentos_presenciais",
                column: "idusuarioabertura");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_idusuariofechamento",
                table: "atendimentos_presenciais",
                column: "idusuariofechamento");

            // This is a partial unique index, so only rows with a comanda and status 1 or 2 take
            // part. For example, while empresa 5 has comanda A12 with status 1, a second A12 for
            // empresa 5 in status 1 or 2 is rejected. Once the first row moves to any other
            // status, it leaves the index and A12 can be used again.
            migrationBuilder.CreateIndex(
                name: "ux_atendimentos_presenciais_empresa_comanda_aberta",
                table: "atendimentos_presenciais",
                columns: new[] { "idempresa", "numerocomanda" },
                unique: true,
                filter: "numerocomanda IS NOT NULL AND status IN (1, 2)");

            // Works the same way as the comanda index. A mesa can appear in only one row per
            // company while that row's status is 1 or 2, and rows in other statuses may repeat the
            // same mesa.
            migrationBuilder.CreateIndex(
                name: "ux_atendimentos_presenciais_empresa_mesa_aberto",
                table: "atendimentos_presenciais",
                columns: new[] { "idempresa", "idmesa" },
                unique: true,
                filter: "idmesa IS NOT NULL AND status IN (1, 2)");

            // Speeds up fetching all payments of one atendimento and the cascade delete from the
            // parent.
            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_pagamentos_atendimento",
                table: "atendimentos_presenciais_pagamentos",
                column: "idatendimentopresencial");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_pagamentos_idusuario",
                table: "atendimentos_presenciais_pagamentos",
                column: "idusuario");

            // Serves the same purposes for the order links: listing the orders of an atendimento
            // and supporting its cascade delete.
            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_pedidos_atendimento",
                table: "atendimentos_presenciais_pedidos",
                column: "idatendimentopresencial");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_pedidos_idusuariolancamento",
                table: "atendimentos_presenciais_pedidos",
                column: "idusuariolancamento");

            // This index is unique without a filter, so a pedido can be linked to at most one
            // atendimento, whatever that atendimento's status is. A second link to the same
            // idpedido fails even after the first atendimento is closed.
            migrationBuilder.CreateIndex(
                name: "ux_atendimentos_presenciais_pedidos_pedido",
                table: "atendimentos_presenciais_pedidos",
                column: "idpedido",
                unique: true);
        }
    }
}
