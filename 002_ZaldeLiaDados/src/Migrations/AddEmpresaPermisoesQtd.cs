/*
 * EF Core migration that adds two required boolean columns to the empresa_contratante table in Up
 * and drops the same two in Down, so rolling back returns the table to its prior shape.
 */
#nullable disable
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260419123108_AddEmpresaPermisoesQtd")]
    public partial class AddEmpresaPermisoesQtd : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is not nullable, rows already in the table are filled with the
            // default false.
            migrationBuilder.AddColumn<bool>(
                name: "pedidojsonsemcontadorquantidade",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Unlike the first column, existing rows get true here.
            migrationBuilder.AddColumn<bool>(
                name: "permitequantidadepedido",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: true);
        }

        /// <summary>
        /// Drops both columns, and any values stored in them are lost on rollback.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "pedidojsonsemcontadorquantidade",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "permitequantidadepedido",
                table: "empresa_contratante");
        }
    }
}
