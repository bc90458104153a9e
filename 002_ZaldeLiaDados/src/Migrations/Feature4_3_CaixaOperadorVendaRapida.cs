/*
 * Adds a `caixas_operadores` table and links the `atendimentos_presenciais` and
 * `atendimentos_presenciais_pagamentos` tables to it through a new nullable `idcaixaoperador`
 * column on each. `Up` adds the two columns first, then creates the table with its checks and user
 * and company keys, then builds indexes, and only then wires the new columns to the table. `Down`
 * undoes this in reverse order, so no step depends on something already removed.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260809171905_Feature4_3_CaixaOperadorVendaRapida")]
    public partial class Feature4_3_CaixaOperadorVendaRapida : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable so existing rows stay valid without a value. Its foreign key
            // is added only at the end of `Up`, once `caixas_operadores` exists.
            migrationBuilder.AddColumn<long>(
                name: "idcaixaoperador",
                table: "atendimentos_presenciais_pagamentos",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "idcaixaoperador",
                table: "atendimentos_presenciais",
                type: "bigint",
                nullable: true);

            // `id` uses identity by default, so the database generates it unless an insert
            // supplies one. The three amounts are `numeric(12,2)`, which holds up to ten integer
            // digits and two decimals, for example 9999999999.99. `status` defaults to 1, which
            // the filtered unique index below depends on.
            migrationBuilder.CreateTable(
                name: "caixas_operadores",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    idusuarioabertura = table.Column<int>(type: "integer", nullable: false),
                    idusuariofechamento = table.Column<int>(type: "integer", nullable: true),
                    dataabertura = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    datafechamento = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    valorinicial = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valorfinalinformado = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    valorfinalcalculado = table.Column<decimal>(type: "numeric(12,2)", nullable: false),
                    justificativa = table.Column<string>(type: "text", nullable: true),
                    observacaofechamento = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<int>(type: "integer", nullable: false, defaultValue: 1)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_caixas_operadores", x => x.id);
                    // All three amounts are non-nullable, so every row is checked. For example,
                    // `valorinicial` 50.00 with `valorfinalcalculado` -0.01 is rejected.
                    table.CheckConstraint("ck_caixas_operadores_valores", "valorinicial >= 0 AND valorfinalinformado >= 0 AND valorfinalcalculado >= 0");
                    // Restrict means an `empresa_contratante` or `usuario` row referenced here
                    // cannot be deleted while the reference remains.
                    table.ForeignKey(
                        name: "fk_caixas_operadores_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "fk_caixas_operadores_usuario_idusuarioabertura",
                        column: x => x.idusuarioabertura,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Because `idusuariofechamento` is nullable, this key only checks rows where
                    // it is set.
                    table.ForeignKey(
                        name: "fk_caixas_operadores_usuario_idusuariofechamento",
                        column: x => x.idusuariofechamento,
                        principalTable: "usuario",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_pagamentos_caixa",
                table: "atendimentos_presenciais_pagamentos",
                column: "idcaixaoperador");

            migrationBuilder.CreateIndex(
                name: "ix_atendimentos_presenciais_idcaixaoperador",
                table: "atendimentos_presenciais",
                column: "idcaixaoperador");

            // This composite index serves lookups by company, opening user and status together.
            migrationBuilder.CreateIndex(
                name: "ix_caixas_operadores_empresa_usuario_status",
                table: "caixas_operadores",
                columns: new[] { "idempresa", "idusuarioabertura", "status" });

            migrationBuilder.CreateIndex(
                name: "ix_caixas_operadores_idusuarioabertura",
                table: "caixas_operadores",
                column: "idusuarioabertura");

            migrationBuilder.CreateIndex(
                name: "ix_caixas_operadores_idusuariofechamento",
                table: "caixas_operadores",
                column: "idusuariofechamento");

            // This allows at most one row with status 1 per company and opening user, while rows
            // with other status values are unlimited. For example, user 7 at company 3 may have
            // many rows with status 2 but only one with status 1. Since status defaults to 1,
            // inserting a second row without a status conflicts.
            migrationBuilder.CreateIndex(
                name: "ux_caixas_operadores_empresa_usuario_aberto",
                table: "caixas_operadores",
                columns: new[] { "idempresa", "idusuarioabertura" },
                unique: true,
                filter: "status = 1");

            // SetNull means deleting a `caixas_operadores` row clears `idcaixaoperador` on the
            // linked rows instead of blocking the delete or removing those rows.
            migrationBuilder.AddForeignKey(
                name: "fk_atendimentos_presenciais_caixas_operadores_idcaixaoperador",
                table: "atendimentos_presenciais",
                column: "idcaixaoperador",
                principalTable: "caixas_operadores",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);

            // The key name is 63 characters ending in `~`, and `Down` must use this exact string
            // to drop it.
            migrationBuilder.AddForeignKey(
                name: "fk_atendimentos_presenciais_pagamentos_caixas_operadores_idcai~",
                table: "atendimentos_presenciais_pagamentos",
                column: "idcaixaoperador",
                principalTable: "caixas_operadores",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both keys are dropped before the table they reference, because PostgreSQL refuses to
            // drop a table that other tables' keys still point to.
            migrationBuilder.DropForeignKey(
                name: "fk_atendimentos_presenciais_caixas_operadores_idcaixaoperador",
                table: "atendimentos_presenciais");

            migrationBuilder.DropForeignKey(
                name: "fk_atendimentos_presenciais_pagamentos_caixas_operadores_idcai~",
                table: "atendimentos_presenciais_pagamentos");

            // Dropping the table removes its own indexes, keys and check constraint, so none of
            // them is dropped separately.
            migrationBuilder.DropTable(
                name: "caixas_operadores");

            // The indexes on the added columns are removed before the columns themselves.
            migrationBuilder.DropIndex(
                name: "ix_atendimentos_presenciais_pagamentos_caixa",
                table: "atendimentos_presenciais_pagamentos");

            migrationBuilder.DropIndex(
                name: "ix_atendimentos_presenciais_idcaixaoperador",
                table: "atendimentos_presenciais");

            // Dropping the columns discards every stored `idcaixaoperador` value, and these links
            // are not restored by running `Up` again.
            migrationBuilder.DropColumn(
                name: "idcaixaoperador",
                table: "atendimentos_presenciais_pagamentos");

            migrationBuilder.DropColumn(
                name: "idcaixaoperador",
                table: "atendimentos_presenciais");
        }
    }
}
