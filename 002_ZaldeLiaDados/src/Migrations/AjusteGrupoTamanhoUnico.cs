/*
 * EF Core migration for PostgreSQL that replaces a unique index on grupo_tamanho over (idgrupo,
 * idtamanho) with one over (idempresa, idgrupo, idtamanho). Up conditionally drops a constraint
 * with the target name and the old index, so it runs whether or not they exist, then creates the
 * new index. Down reverses this.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251206125737_AjusteGrupoTamanhoUnico")]
    public partial class AjusteGrupoTamanhoUnico : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // 1) Se existir alguma CONSTRAINT com esse nome, remove
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1
        FROM pg_constraint
        WHERE conname = 'uq_grupotamanho_emp_grupo_tam'
          AND conrelid = 'grupo_tamanho'::regclass
    ) THEN
        ALTER TABLE grupo_tamanho
            DROP CONSTRAINT uq_grupotamanho_emp_grupo_tam;
    END IF;
END $$;
");

            // 2) Se existir algum ÍNDICE com esse nome, remove também
            migrationBuilder.Sql(@"
DROP INDEX IF EXISTS ix_grupo_tamanho_idgrupo_idtamanho;
");

            // 3) Agora cria o índice único com o nome desejado
            migrationBuilder.CreateIndex(
                name: "uq_grupotamanho_emp_grupo_tam",
                table: "grupo_tamanho",
                columns: new[] { "idempresa", "idgrupo", "idtamanho" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Unlike Up, this drop has no existence check, so it expects the index Up created to
            // be present.
            migrationBuilder.DropIndex(
                name: "uq_grupotamanho_emp_grupo_tam",
                table: "grupo_tamanho");

            // Uniqueness narrows back to two columns. Rows (idempresa 1, idgrupo 5, idtamanho 7)
            // and (2, 5, 7) are allowed by the three-column index but would make this creation
            // fail.
            migrationBuilder.CreateIndex(
                name: "ix_grupo_tamanho_idgrupo_idtamanho",
                table: "grupo_tamanho",
                columns: new[] { "idgrupo", "idtamanho" },
                unique: true);
        }
    }
}
