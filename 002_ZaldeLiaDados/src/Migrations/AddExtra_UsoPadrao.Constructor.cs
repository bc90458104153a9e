/*
 * Gives the EF Core migration class an explicit empty parameterless constructor; its attributes
 * tie it to ZaldeLiaDbContext and register it under a timestamped migration id.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20250910003342_AddExtra_UsoPadrao")]
    public partial class AddExtra_UsoPadrao : Migration
    {
        /// <summary>
        /// The body is empty, so creating the migration sets up no state of its own.
        /// </summary>
        public AddExtra_UsoPadrao()
        {
        }
    }
}
