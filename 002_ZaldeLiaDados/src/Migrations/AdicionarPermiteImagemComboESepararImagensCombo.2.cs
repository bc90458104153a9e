using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260807182055_AdicionarPermiteImagemComboESepararImagensCombo")]
    public partial class AdicionarPermiteImagemComboESepararImagensCombo : Migration
    {
    }
}
