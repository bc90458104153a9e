#nullable disable

using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250830144756_AgrupamentoCodigoT")]
    public partial class AgrupamentoCodigoT : Migration
    {
    }
}
