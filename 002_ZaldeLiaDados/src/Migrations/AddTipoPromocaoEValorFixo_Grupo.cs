/*
 * EF Core migration that adds a nullable fixed discount column to grupo_promocao_regra and a
 * required integer tipo column to grupo_promocao; Down drops both columns.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations;

/// <inheritdoc />
[DbContext(typeof(ZaldeLiaDbContext))]
[Migration("20251006011751_AddTipoPromocaoEValorFixo_Grupo")]
public partial class AddTipoPromocaoEValorFixo_Grupo : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing rules get no value; numeric(10,2) allows up to 99999999.99.
        migrationBuilder.AddColumn<decimal>(
            name: "valorfixodesconto",
            table: "grupo_promocao_regra",
            type: "numeric(10,2)",
            nullable: true);

        // The column is required, so the default of 0 fills every existing row.
        migrationBuilder.AddColumn<int>(
            name: "tipo",
            table: "grupo_promocao",
            type: "integer",
            nullable: false,
            defaultValue: 0);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping these columns discards any values stored in them.
        migrationBuilder.DropColumn(
            name: "valorfixodesconto",
            table: "grupo_promocao_regra");

        migrationBuilder.DropColumn(
            name: "tipo",
            table: "grupo_promocao");
    }
}
