using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations;

/// <inheritdoc />
[DbContext(typeof(ZaldeLiaDbContext))]
[Migration("20260815004316_PrepararClienteFiadoPdv")]
public partial class PrepararClienteFiadoPdv : Migration
{
}
