/*
 * EF Core migration that adds a required boolean column permitecontinuo to the grupo table and
 * removes it again on rollback; the attributes bind it to ZaldeLiaDbContext and give it its
 * migration id.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace ZaldeLia.Dados.Migrations;

[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20251230003222_AddGrupoPedidoContinuo")]
public partial class AddGrupoPedidoContinuo : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    /// <inheritdoc />
    protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
    {
        // The false default fills every existing row, so the NOT NULL constraint holds without a
        // separate data step.
        migrationBuilder.AddColumn<bool>(
            name: "permitecontinuo",
            table: "grupo",
            type: "boolean",
            nullable: false,
            defaultValue: false);
    }

    /// <inheritdoc />
    protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards any values stored in it; running Up again resets every row
        // to false.
        migrationBuilder.DropColumn(
            name: "permitecontinuo",
            table: "grupo");
    }
}
