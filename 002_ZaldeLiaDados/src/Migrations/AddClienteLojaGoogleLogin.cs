/*
 * Extends the database schema so companies can let store customers sign in, with Google by
 * default, and tie orders to those customers. Up adds a nullable customer link on pedido and two
 * boolean flags on empresa_contratante, then creates the cliente_loja table with its indexes. The
 * key from pedido to cliente_loja is added only after that table exists. Down undoes these steps
 * in reverse dependency order.
 */
using System;
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260329152206_AddClienteLojaGoogleLogin")]
    /// <inheritdoc />
    public partial class AddClienteLojaGoogleLogin : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing orders stay valid with no customer; the foreign key for this
            // column is added at the end of Up.
            migrationBuilder.AddColumn<int>(
                name: "idclienteloja",
                table: "pedido",
                type: "integer",
                nullable: true);

            // Non-nullable, so defaultValue false fills every existing empresa_contratante row,
            // and login stays optional until a company turns it on.
            migrationBuilder.AddColumn<bool>(
                name: "exigeloginparapedido",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Same default rule: existing companies start with Google login off.
            migrationBuilder.AddColumn<bool>(
                name: "permitelogingoogle",
                table: "empresa_contratante",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // id uses identity by default, so explicit ids are still accepted; provedorlogin
            // defaults to "Google", ativo to true, and atualizadoem stays null until set.
            migrationBuilder.CreateTable(
                name: "cliente_loja",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    nome = table.Column<string>(type: "character varying(150)", maxLength: 150, nullable: false),
                    telefonewhatsapp = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    email = table.Column<string>(type: "character varying(150)", maxLength: 150, nullable: true),
                    enderecoprincipal = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: true),
                    provedorlogin = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false, defaultValue: "Google"),
                    provedorusuarioid = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    criadoem = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    atualizadoem = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    ativo = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_cliente_loja", x => x.id);
                    // Cascade: deleting a company deletes its store customers, and the SetNull key
                    // below then clears idclienteloja on their orders instead of deleting them.
                    table.ForeignKey(
                        name: "fk_cliente_loja_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "ix_pedido_idclienteloja",
                table: "pedido",
                column: "idclienteloja");

            // Not unique, so customers in one company may share an email or have none.
            migrationBuilder.CreateIndex(
                name: "ix_cliente_loja_idempresa_email",
                table: "cliente_loja",
                columns: new[] { "idempresa", "email" });

            // One provider account per company: (1,"Google","abc") and (2,"Google","abc") can both
            // exist, but a second (1,"Google","abc") is rejected.
            migrationBuilder.CreateIndex(
                name: "ix_cliente_loja_idempresa_provedorlogin_provedorusuarioid",
                table: "cliente_loja",
                columns: new[] { "idempresa", "provedorlogin", "provedorusuarioid" },
                unique: true);

            // Must follow CreateTable because the principal table has to exist; SetNull keeps an
            // order when its customer is removed.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_cliente_loja_idclienteloja",
                table: "pedido",
                column: "idclienteloja",
                principalTable: "cliente_loja",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped before the table, because cliente_loja cannot be dropped while pedido still
            // holds a constraint referencing it.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_cliente_loja_idclienteloja",
                table: "pedido");

            migrationBuilder.DropTable(
                name: "cliente_loja");

            // The remaining steps leave pedido and empresa_contratante in their earlier shape, and
            // any customer links and flag values are lost.
            migrationBuilder.DropIndex(
                name: "ix_pedido_idclienteloja",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "idclienteloja",
                table: "pedido");

            migrationBuilder.DropColumn(
                name: "exigeloginparapedido",
                table: "empresa_contratante");

            migrationBuilder.DropColumn(
                name: "permitelogingoogle",
                table: "empresa_contratante");
        }
    }
}
