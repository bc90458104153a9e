/*
 * Reverts the comanda schema by removing pedido's foreign key to comandas, dropping the
 * comanda-related tables, and then removing the added columns from pedido and empresa_contratante.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class FeatureComandasMesasCaixa : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key from pedido goes first, since the comandas table it points to cannot
            // be dropped while it still exists.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_comandas_idcomanda",
                table: "pedido");

            migrationBuilder.DropTable(
                name: "comandas_pagamentos");

            migrationBuilder.DropTable(
                name: "contadores_comanda_empresa");

            migrationBuilder.DropTable(
                name: "comandas");

            // The index on idcomanda is removed before the column it covers.
            migrationBuilder.DropIndex(
                name: "ix_pedido_idcomanda",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "idcomanda",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "tiponumeracaocomanda",
                table: "empresa_contratante");
        }
    }
}
