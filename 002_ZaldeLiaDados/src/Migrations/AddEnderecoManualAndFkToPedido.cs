using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ZaldeLia.Dados.Context;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251013233519_AddEnderecoManualAndFkToPedido")]
    public partial class AddEnderecoManualAndFkToPedido : Migration { }
}
