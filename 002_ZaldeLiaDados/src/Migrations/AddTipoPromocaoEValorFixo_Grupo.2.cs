using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class AddTipoPromocaoEValorFixo_Grupo : Migration
    {
    }
}
