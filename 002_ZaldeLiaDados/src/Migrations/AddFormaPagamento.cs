using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [Migration("20250828104207_AddFormaPagamento")]
    public partial class AddFormaPagamento : Migration
    {
    }
}
