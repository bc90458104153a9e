#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260817231258_EndurecerSegurancaPedidos")]
    public partial class EndurecerSegurancaPedidos : Migration
    {
    }
}
