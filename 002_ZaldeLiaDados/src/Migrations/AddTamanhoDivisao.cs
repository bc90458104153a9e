using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddTamanhoDivisao : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
