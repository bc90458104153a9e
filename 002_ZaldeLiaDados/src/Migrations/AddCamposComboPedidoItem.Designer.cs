#pragma warning disable CS1591

using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    public partial class AddCamposComboPedidoItem : Migration
    {
    }
}
