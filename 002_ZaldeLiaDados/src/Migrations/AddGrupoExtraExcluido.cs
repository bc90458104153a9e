/*
 * Declares an Entity Framework Core migration that its DbContext and Migration attributes bind to
 * ZaldeLiaDbContext.
 */
namespace ZaldeLia.Dados.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [Migration("20250831174324_AddGrupoExtraExcluido")]
    public partial class AddGrupoExtraExcluido : Migration
    {
        /// <summary>
        /// EF Core builds migrations through a public parameterless constructor; this one adds no
        /// setup.
        /// </summary>
        public AddGrupoExtraExcluido()
        {
        }
    }
}
