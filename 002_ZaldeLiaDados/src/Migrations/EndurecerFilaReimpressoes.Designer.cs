#pragma warning disable CA1814

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [Migration("20260817202841_EndurecerFilaReimpressoes")]
    public partial class EndurecerFilaReimpressoes : Migration
    {
    }
}
