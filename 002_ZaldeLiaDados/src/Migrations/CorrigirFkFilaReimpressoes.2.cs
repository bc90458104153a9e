using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260817203155_CorrigirFkFilaReimpressoes")]
    public partial class CorrigirFkFilaReimpressoes : Migration
    {
    }
}
