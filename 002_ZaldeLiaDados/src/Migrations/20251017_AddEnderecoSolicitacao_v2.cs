/*
 * Reverts the address-request schema change by dropping the endereco_solicitacao table and taking
 * endereco_cache back to its earlier shape: its three indexes, the idempresa column and the
 * provider default are removed.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddEnderecoSolicitacao_v2 : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "endereco_solicitacao");

            // The three indexes are dropped before idempresa, so none of them still refers to that
            // column when it is removed.
            migrationBuilder.DropIndex(
                name: "ix_endereco_cache_idempresa_city_state",
                table: "endereco_cache");

            migrationBuilder.DropIndex(
                name: "ix_endereco_cache_idempresa_key",
                table: "endereco_cache");

            migrationBuilder.DropIndex(
                name: "ix_endereco_cache_idempresa_zipcode",
                table: "endereco_cache");

            migrationBuilder.DropColumn(
                name: "idempresa",
                table: "endereco_cache");

            // The column stays non-nullable at 32 characters, but the CACHE default is dropped, so
            // every insert must now supply a provider value itself.
            migrationBuilder.AlterColumn<string>(
                name: "provider",
                table: "endereco_cache",
                type: "character varying(32)",
                maxLength: 32,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "character varying(32)",
                oldMaxLength: 32,
                oldDefaultValue: "CACHE");
        }
    }
}
