#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddTemplateComprovante : Migration
    {
    }
}
