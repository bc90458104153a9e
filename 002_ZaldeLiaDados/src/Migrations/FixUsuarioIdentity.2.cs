using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    public partial class FixUsuarioIdentity : Migration
    {
    }
}
