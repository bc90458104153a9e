/*
 * Undoes this migration's schema changes by dropping the three atendimentos_presenciais tables and
 * the origem column of pedido, which deletes the data they hold.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class Feature4_AtendimentoPresencialCaixaGarcom : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The two suffixed tables are dropped before atendimentos_presenciais, so any
            // reference they hold to it is gone first.
            migrationBuilder.DropTable(
                name: "atendimentos_presenciais_pagamentos");

            migrationBuilder.DropTable(
                name: "atendimentos_presenciais_pedidos");

            migrationBuilder.DropTable(
                name: "atendimentos_presenciais");

            // Only this column is removed, and pedido's rows and other columns stay as they are.
            migrationBuilder.DropColumn(
                name: "origem",
                table: "pedido");
        }
    }
}
