using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class AddTamanhoExtras : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // 2) Remover relações
            migrationBuilder.DropTable(name: "extra_tamanho");
            migrationBuilder.DropTable(name: "grupo_extra_tamanho");
        }
    }
}
