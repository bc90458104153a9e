/*
 * Creates, in Up, a PostgreSQL table of seven non-null boolean flags, one per weekday, for a
 * company in empresa_contratante, and drops it in Down. A unique index allows at most one row per
 * company, and a foreign key ties that row to its company.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddAtendimentoSemanal : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id is an identity column generated by default, so inserts may omit it or supply
            // their own value.
            migrationBuilder.CreateTable(
                name: "atendimento_semanal",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    idempresa = table.Column<int>(type: "integer", nullable: false),
                    segunda = table.Column<bool>(type: "boolean", nullable: false),
                    terca = table.Column<bool>(type: "boolean", nullable: false),
                    quarta = table.Column<bool>(type: "boolean", nullable: false),
                    quinta = table.Column<bool>(type: "boolean", nullable: false),
                    sexta = table.Column<bool>(type: "boolean", nullable: false),
                    sabado = table.Column<bool>(type: "boolean", nullable: false),
                    domingo = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_atendimento_semanal", x => x.id);
                    // Deleting a company also deletes its weekly row, and an idempresa with no
                    // matching company is rejected.
                    table.ForeignKey(
                        name: "fk_atendimento_semanal_empresa_contratante_idempresa",
                        column: x => x.idempresa,
                        principalTable: "empresa_contratante",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A second row with the same idempresa fails, which makes the link one-to-one.
            migrationBuilder.CreateIndex(
                name: "ix_atendimento_semanal_idempresa",
                table: "atendimento_semanal",
                column: "idempresa",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index and foreign key, and loses any stored
            // weekday flags.
            migrationBuilder.DropTable(
                name: "atendimento_semanal");
        }
    }
}
