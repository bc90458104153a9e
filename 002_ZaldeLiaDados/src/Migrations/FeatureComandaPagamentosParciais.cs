/*
 * Schema migration that adds five columns to the comandas_pagamentos table in Up and drops the
 * same five in Down, so applying and then reverting it restores the table's earlier column set.
 * The column types use PostgreSQL names such as boolean and character varying.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace ZaldeLia.Dados.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20260812135355_FeatureComandaPagamentosParciais")]
    /// <inheritdoc />
    public partial class FeatureComandaPagamentosParciais : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so a default is needed for rows already in the table;
            // each existing row gets false when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "cancelado",
                table: "comandas_pagamentos",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // The column is nullable, so existing rows get NULL, and no default is set.
            migrationBuilder.AddColumn<DateTime>(
                name: "datacancelamento",
                table: "comandas_pagamentos",
                type: "timestamp with time zone",
                nullable: true);

            // This adds a nullable integer with no foreign key or index, so the database does not
            // check its values against any other table.
            migrationBuilder.AddColumn<int>(
                name: "idformapagamento",
                table: "comandas_pagamentos",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "idusuariocancelamento",
                table: "comandas_pagamentos",
                type: "integer",
                nullable: true);

            // Length is capped at 500 characters, both in the database type and in the maxLength
            // that EF Core records for the column.
            migrationBuilder.AddColumn<string>(
                name: "motivocancelamento",
                table: "comandas_pagamentos",
                type: "character varying(500)",
                maxLength: 500,
                nullable: true);
        }
        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any values stored in them, so reverting after data
            // has been written loses that data.
            migrationBuilder.DropColumn(
                name: "cancelado",
                table: "comandas_pagamentos");

            migrationBuilder.DropColumn(
                name: "datacancelamento",
                table: "comandas_pagamentos");

            migrationBuilder.DropColumn(
                name: "idformapagamento",
                table: "comandas_pagamentos");

            migrationBuilder.DropColumn(
                name: "idusuariocancelamento",
                table: "comandas_pagamentos");

            migrationBuilder.DropColumn(
                name: "motivocancelamento",
                table: "comandas_pagamentos");
        }
    }
}
