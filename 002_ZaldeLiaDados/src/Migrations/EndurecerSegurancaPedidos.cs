/*
 * Moves the schema forward by adding a nullable fingerprint column to the blocked-address table,
 * three indexes and a cascading foreign key from the duplicate-control table to the contracting
 * company. Down undoes the same steps in reverse order. Up creates the column before the index
 * that covers it, and Down removes that index before the column.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

#nullable disable
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <summary>
    /// Endurecimento de segurança de identificação de pedidos.
    /// Adiciona a coluna fingerprintendereco (64 caracteres, SHA-256 cabe em 64) e
    /// índices novos: pedido(idempresa) e empresa_endereco_bloqueado(idempresa, fingerprintendereco).
    /// </summary>
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260817231258_EndurecerSegurancaPedidos")]
    public partial class EndurecerSegurancaPedidos : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing blocked-address rows, which have no fingerprint, can take the
            // new column without a default value.
            migrationBuilder.AddColumn<string>(
                name: "fingerprintendereco",
                table: "empresa_endereco_bloqueado",
                type: "character varying(64)",
                maxLength: 64,
                nullable: true);

            // The order of columns matters: a filter by company plus a range on expiraemutc can
            // use this index, but a filter on expiraemutc alone cannot use its leading column.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_duplicidade_controle_idempresa_expiraemutc",
                table: "pedido_duplicidade_controle",
                columns: new[] { "idempresa", "expiraemutc" });

            migrationBuilder.CreateIndex(
                name: "ix_pedido_idempresa",
                table: "pedido",
                column: "idempresa");

            migrationBuilder.CreateIndex(
                name: "ix_empresa_endereco_bloqueado_idempresa_fingerprintendereco",
                table: "empresa_endereco_bloqueado",
                columns: new[] { "idempresa", "fingerprintendereco" });

            // With Cascade, deleting an empresa_contratante row also deletes its duplicate-control
            // rows. Adding the key fails if an existing row points to a company id that does not
            // exist.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_duplicidade_controle_empresa_contratante_idempresa",
                table: "pedido_duplicidade_controle",
                column: "idempresa",
                principalTable: "empresa_contratante",
                principalColumn: "id",
                onDelete: Microsoft.EntityFrameworkCore.Migrations.ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key comes off first, undoing the last step of Up.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_duplicidade_controle_empresa_contratante_idempresa",
                table: "pedido_duplicidade_controle");

            migrationBuilder.DropIndex(
                name: "ix_pedido_duplicidade_controle_idempresa_expiraemutc",
                table: "pedido_duplicidade_controle");

            migrationBuilder.DropIndex(
                name: "ix_pedido_idempresa",
                table: "pedido");

            migrationBuilder.DropIndex(
                name: "ix_empresa_endereco_bloqueado_idempresa_fingerprintendereco",
                table: "empresa_endereco_bloqueado");

            // Runs last, after the composite index that includes this column has been dropped.
            migrationBuilder.DropColumn(
                name: "fingerprintendereco",
                table: "empresa_endereco_bloqueado");
        }
    }
}
