#pragma warning disable CS8981
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250825000731_AddProdutoPromocao")]
    public partial class AddProdutoPromocao : Migration
    {
    }
}
