using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260809141422_AdicionarAmbienteProducaoMetaPixelEmpresa")]
    public partial class AdicionarAmbienteProducaoMetaPixelEmpresa : Migration
    {
    }
}
