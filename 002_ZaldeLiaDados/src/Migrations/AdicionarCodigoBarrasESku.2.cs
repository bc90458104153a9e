#nullable disable

using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260814204225_AdicionarCodigoBarrasESku")]
    public partial class AdicionarCodigoBarrasESku : Migration
    {
    }
}
