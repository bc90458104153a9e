/*
 * Schema migration, applied through EF Core, that links rows in pedido to rows in endereco_cache
 * and gives each cache row an address key and an optional place id. Up adds the three columns,
 * then indexes the new pedido column before constraining it with a foreign key to
 * endereco_cache.id. Down reverses these steps, removing the key and index before the column they
 * depend on.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260124142244_AddEnderecoCacheAPI")]
    public partial class AddEnderecoCacheAPI : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing pedido rows take the column without a value and refer to no
            // cache row.
            migrationBuilder.AddColumn<long>(
                name: "enderecocacheid",
                table: "pedido",
                type: "bigint",
                nullable: true);

            // The default lets a non-null column be added while endereco_cache already holds rows;
            // each such row receives it.
            migrationBuilder.AddColumn<string>(
                name: "addresskey",
                table: "endereco_cache",
                type: "character varying(300)",
                maxLength: 300,
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "placeid",
                table: "endereco_cache",
                type: "character varying(256)",
                maxLength: 256,
                nullable: true);

            // Indexes the referencing column, so pedido rows can be found by cache row.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_enderecocacheid",
                table: "pedido",
                column: "enderecocacheid");

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_endereco_cache_enderecocacheid",
                table: "pedido",
                column: "enderecocacheid",
                principalTable: "endereco_cache",
                principalColumn: "id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key goes first because it depends on the column dropped below.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_endereco_cache_enderecocacheid",
                table: "pedido");

            migrationBuilder.DropIndex(
                name: "ix_pedido_enderecocacheid",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "enderecocacheid",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "addresskey",
                table: "endereco_cache");

            migrationBuilder.DropColumn(
                name: "placeid",
                table: "endereco_cache");
        }
    }
}
