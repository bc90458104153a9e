/*
 * Adds a cancellation flag to the pedido table and three nullable cancellation columns to the
 * comandas table, and drops those four columns on rollback.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260812183031_CancelamentoGlobalComanda")]
    public partial class CancelamentoGlobalComanda : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Not nullable, so the default false fills every existing pedido row when the column
            // is added.
            migrationBuilder.AddColumn<bool>(
                name: "canceladoporcancelamentocomanda",
                table: "pedido",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing comandas rows get null here without needing a default.
            migrationBuilder.AddColumn<DateTime>(
                name: "datacancelamento",
                table: "comandas",
                type: "timestamp with time zone",
                nullable: true);

            // Nullable like the other comandas cancellation columns, so rows with no cancellation
            // keep null.
            migrationBuilder.AddColumn<int>(
                name: "idusuariocancelamento",
                table: "comandas",
                type: "integer",
                nullable: true);

            // maxLength 500 matches the character varying(500) type, so longer text is rejected by
            // the database.
            migrationBuilder.AddColumn<string>(
                name: "motivocancelamento",
                table: "comandas",
                type: "character varying(500)",
                maxLength: 500,
                nullable: true);
        }

        /// <summary>
        /// Drops the same four columns that Up adds; any values stored in them are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "canceladoporcancelamentocomanda",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "datacancelamento",
                table: "comandas");

            migrationBuilder.DropColumn(
                name: "idusuariocancelamento",
                table: "comandas");

            migrationBuilder.DropColumn(
                name: "motivocancelamento",
                table: "comandas");
        }
    }
}
