/*
 * Entity Framework Core migration for PostgreSQL that creates the fracionamento_regra table, in
 * which each row links a company to a pair of short codes with an order number and an active flag.
 * Up builds the table with its company foreign key, adds a unique index over company and both
 * codes, and then seeds rows for company 1. Down removes the table.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250831160845_FracionamentoRegraConfiguration")]
    public partial class FracionamentoRegraConfiguration : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id uses identity-by-default generation, so the seed INSERT below can leave id
            // out and PostgreSQL fills it in.
            migrationBuilder.CreateTable(
                name: "fracionamento_regra",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    codigofraciona = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    codigodivisao = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    ordem = table.Column<int>(type: "integer", nullable: false, defaultValue: 0),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    ativo = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_fracionamento_regra", x => x.id);
                    migrationBuilder.Sql(@"
                        -- Garantir que os códigos sejam sempre UPPER via normalização na aplicação;
                        -- Caso queira regra no banco, poderia usar trigger/função.
                    ");
                    // Restrict means a company row cannot be deleted while any rule still
                    // references it. The seed needs a company with id 1 to exist already, or the
                    // INSERT fails on this key.
                    table.ForeignKey(
                        name: "fk_fracionamento_regra_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // The seed's ON CONFLICT clause names exactly these three columns, so this unique
            // index must be created before the seed runs. A rerun of the seed then skips existing
            // rows instead of failing.
            migrationBuilder.CreateIndex(
                name: "ix_fracionamento_regra_idempresa_codigofraciona_codigodivisao",
                table: "fracionamento_regra",
                columns: new[] { "idempresa", "codigofraciona", "codigodivisao" },
                unique: true);

            // Seed inicial
            migrationBuilder.Sql(@"
                INSERT INTO fracionamento_regra (idempresa, codigofraciona, codigodivisao, ordem, ativo)
                VALUES
                  (1,'1','S1',1,true),
                  (1,'2','S1',1,true),
                  (1,'2','S2',2,true),
                  (1,'T','S1',1,true),
                  (1,'T','S2',2,true),
                  (1,'T','S3',3,true),
                  (1,'Q','S1',1,true),
                  (1,'Q','S2',2,true),
                  (1,'Q','S4',3,true),
                  (1,'0','S1',1,true)
                ON CONFLICT (idempresa, codigofraciona, codigodivisao) DO NOTHING;
            ");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index, its foreign key and the seeded rows.
            migrationBuilder.DropTable(name: "fracionamento_regra");
        }
    }
}
