/*
 * Declares an Entity Framework Core migration class.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    public partial class AddVersaoAjuste : Migration
    {
        /// <summary>
        /// Empty parameterless constructor; setup is left to the Migration base constructor.
        /// </summary>
        public AddVersaoAjuste()
        {
        }
    }
}
