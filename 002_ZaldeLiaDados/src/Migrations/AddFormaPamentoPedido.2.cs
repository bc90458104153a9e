#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250828222027_AddFormaPamentoPedido")]
    public partial class AddFormaPamentoPedido : Migration
    {
    }
}
