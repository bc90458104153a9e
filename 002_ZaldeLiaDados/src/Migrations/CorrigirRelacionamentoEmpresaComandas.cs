/*
 * An Entity Framework Core migration that removes the empresaid link from the comandas and
 * contadores_comanda_empresa tables to empresa_contratante. Up drops each table's foreign key,
 * then its index, then the column itself, and Down rebuilds them in the reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260811211152_CorrigirRelacionamentoEmpresaComandas")]
    public partial class CorrigirRelacionamentoEmpresaComandas : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraints are removed before the indexes and columns they are built on.
            migrationBuilder.DropForeignKey(
                name: "fk_comandas_empresa_contratante_empresaid",
                table: "comandas");

            migrationBuilder.DropForeignKey(
                name: "fk_contadores_comanda_empresa_empresa_contratante_empresaid",
                table: "contadores_comanda_empresa");

            migrationBuilder.DropIndex(
                name: "ix_comandas_empresaid",
                table: "comandas");

            migrationBuilder.DropIndex(
                name: "ix_contadores_comanda_empresa_empresaid",
                table: "contadores_comanda_empresa");

            // Dropping the column discards the stored company ids, and Down cannot bring those
            // values back.
            migrationBuilder.DropColumn(
                name: "empresaid",
                table: "comandas");

            migrationBuilder.DropColumn(
                name: "empresaid",
                table: "contadores_comanda_empresa");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is re-added as non-null with a default of 0, so every existing row gets
            // empresaid 0.
            migrationBuilder.AddColumn<int>(
                name: "empresaid",
                table: "comandas",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "empresaid",
                table: "contadores_comanda_empresa",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // The indexes are created on the restored columns before the foreign keys are added.
            migrationBuilder.CreateIndex(
                name: "ix_comandas_empresaid",
                table: "comandas",
                column: "empresaid");

            migrationBuilder.CreateIndex(
                name: "ix_contadores_comanda_empresa_empresaid",
                table: "contadores_comanda_empresa",
                column: "empresaid");

            // Creating this key checks existing rows, so with every row at 0 it needs either empty
            // tables or an empresa_contratante row with id 0. Cascade means deleting a company
            // also deletes its rows here.
            migrationBuilder.AddForeignKey(
                name: "fk_comandas_empresa_contratante_empresaid",
                table: "comandas",
                column: "empresaid",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Same cascade rule for the counter table, so deleting a company removes its counters
            // too.
            migrationBuilder.AddForeignKey(
                name: "fk_contadores_comanda_empresa_empresa_contratante_empresaid",
                table: "contadores_comanda_empresa",
                column: "empresaid",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
