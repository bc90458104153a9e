/*
 * Adds and removes a table that records the extras attached to each tab line, with their quantity
 * and total value. Up creates the table, its two foreign keys and an index on each key column.
 * Down drops the table, which takes its keys and indexes with it. The keys point at ComandaItens
 * and ProdutoAdicionais, so those tables must already exist when Up runs.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260811010338_FeatureComandasMesasCaixa")]
    public partial class FeatureComandasMesasCaixa : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id is an identity by default column, so the database fills it when an insert
            // omits it but still accepts an explicit value. Quantidade and ValorTotalItem are
            // numeric with no precision, so values keep the scale they are given.
            migrationBuilder.CreateTable(
                name: "ComandaItensAdicionais",
                columns: table => new
                {
                    ComandaItemAdicionalId = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ProdutoAdicionalId = table.Column<long>(type: "bigint", nullable: false),
                    ComandaItemId = table.Column<long>(type: "bigint", nullable: false),
                    Quantidade = table.Column<decimal>(type: "numeric", nullable: false),
                    ValorTotalItem = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ComandaItensAdicionais", x => x.ComandaItemAdicionalId);
                    // Deleting a tab line deletes its extras rows with it, so no extra is left
                    // pointing at a missing line.
                    table.ForeignKey(
                        name: "FK_ComandaItensAdicionais_ComandaItens_ComandaItemId",
                        column: x => x.ComandaItemId,
                        principalTable: "ComandaItens",
                        principalColumn: "ComandaItemId",
                        onDelete: ReferentialAction.Cascade);
                    // An extra that any tab line uses cannot be deleted from the product
                    // catalogue, so the value already recorded for that line is kept.
                    table.ForeignKey(
                        name: "FK_ComandaItensAdicionais_ProdutoAdicionais_ProdutoAdicionalId",
                        column: x => x.ProdutoAdicionalId,
                        principalTable: "ProdutoAdicionais",
                        principalColumn: "ProdutoAdicionalId",
                        onDelete: ReferentialAction.Restrict);
                });

            // PostgreSQL does not index foreign key columns on its own. This index serves lookups
            // of a line's extras and the cascade delete.
            migrationBuilder.CreateIndex(
                name: "IX_ComandaItensAdicionais_ComandaItemId",
                table: "ComandaItensAdicionais",
                column: "ComandaItemId");

            // Serves the Restrict check made when a catalogue extra is deleted, and joins from an
            // extra to the lines that use it.
            migrationBuilder.CreateIndex(
                name: "IX_ComandaItensAdicionais_ProdutoAdicionalId",
                table: "ComandaItensAdicionais",
                column: "ProdutoAdicionalId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes every recorded extra along with the table.
            migrationBuilder.DropTable(
                name: "ComandaItensAdicionais");
        }
    }
}
