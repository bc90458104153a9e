#pragma warning disable IDE0300 // Simplify collection initialization
#pragma warning disable CA1861
using Microsoft.EntityFrameworkCore.Migrations;


namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddUsuarioTipo : Migration
    {
    }
}
