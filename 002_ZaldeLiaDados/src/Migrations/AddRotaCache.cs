/*
 * EF Core migration for PostgreSQL that adds four nullable route columns to the pedido table and
 * creates a rota_cache table keyed by keyhash, with one index on expiry time and one on origin,
 * destination and mode. Up adds the columns, then builds the table and its indexes; Down drops the
 * table first and then the columns, which permanently discards their data.
 */
#nullable disable

using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260213183335_AddRotaCache")]
    public partial class AddRotaCache : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each of the four new columns is nullable, so existing pedido rows stay valid with
            // nulls. jsonb makes PostgreSQL reject text that is not valid JSON.
            migrationBuilder.AddColumn<string>(
                name: "rotaentregajson",
                table: "pedido",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "rotaentregakm",
                table: "pedido",
                type: "double precision",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "rotaentregamin",
                table: "pedido",
                type: "double precision",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "rotaentregaprovider",
                table: "pedido",
                type: "text",
                nullable: true);

            // Distance, duration, keys, provider and both timestamps are required, while the raw
            // and geo JSON may be null. An insert that omits mode gets "GOOGLE_ROUTES".
            migrationBuilder.CreateTable(
                name: "rota_cache",
                columns: table => new
                {
                    keyhash = table.Column<string>(type: "text", nullable: false),
                    originkey = table.Column<string>(type: "text", nullable: false),
                    destinationkey = table.Column<string>(type: "text", nullable: false),
                    provider = table.Column<string>(type: "text", nullable: false),
                    mode = table.Column<string>(type: "text", nullable: false, defaultValue: "GOOGLE_ROUTES"),
                    distancekm = table.Column<double>(type: "double precision", nullable: false),
                    duracaomin = table.Column<double>(type: "double precision", nullable: false),
                    rawjson = table.Column<string>(type: "jsonb", nullable: true),
                    geojson = table.Column<string>(type: "jsonb", nullable: true),
                    createdatutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    expiresatutc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    // keyhash is the only key, so each hash maps to at most one cached route, and
                    // inserting an existing hash fails.
                    table.PrimaryKey("pk_rota_cache", x => x.keyhash);
                });

            // Lets queries that filter or delete rows by expiresatutc use an index instead of
            // scanning the table.
            migrationBuilder.CreateIndex(
                name: "ix_rota_cache_expiresatutc",
                table: "rota_cache",
                column: "expiresatutc");

            // Not unique, so several rows may share one origin, destination and mode. Because
            // originkey comes first, lookups on originkey alone can also use this index.
            migrationBuilder.CreateIndex(
                name: "ix_rota_cache_originkey_destinationkey_mode",
                table: "rota_cache",
                columns: new[] { "originkey", "destinationkey", "mode" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "rota_cache");

            migrationBuilder.DropColumn(
                name: "rotaentregajson",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "rotaentregakm",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "rotaentregamin",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "rotaentregaprovider",
                table: "pedido");
        }
    }
}
