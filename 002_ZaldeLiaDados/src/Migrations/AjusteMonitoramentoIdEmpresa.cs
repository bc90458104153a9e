using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(Context.ZaldeLiaDbContext))]
    [Migration("20251104132815_AjusteMonitoramentoIdEmpresa")]
    public partial class AjusteMonitoramentoIdEmpresa : Migration
    {
    }
}
