using Microsoft.EntityFrameworkCore.Migrations;

namespace ZaldeLia.Dados.Migrations
{
    /// <summary>
    /// Garante Tb_Grupo.Grupo_Tx_Nome com unicidade case-insensitive.
    /// Remove duplicados terminando em (2)/(3)/... e adiciona índice único por UPPER(Grupo_Tx_Nome).
    /// </summary>
    public partial class FixGrupo_DedupeAndUniqueIndex : Migration
    {
        /// <summary>
        /// Deletion order matters: both rounds run before the index, since CREATE UNIQUE INDEX
        /// fails while two names share an UPPER value. Step 1 drops "Bebidas (2)" only if exact
        /// "Bebidas" exists; "(1)" is never matched. Step 2 keeps the lowest Grupo_Id.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            var b = migrationBuilder; // alias curto

            // 1) Remoção de duplicados com regex “(n)” no fim do nome
            b.Sql(@"
WITH d AS (
    SELECT ""Grupo_Id"",
           regexp_replace(""Grupo_Tx_Nome"", '\s*\((?:[2-9]|[1-9][0-9]+)\)$', '') AS base
      FROM ""Tb_Grupo""
     WHERE ""Grupo_Tx_Nome"" ~ '\s*\((?:[2-9]|[1-9][0-9]+)\)$'
)
DELETE FROM ""Tb_Grupo"" g
 USING d
 WHERE g.""Grupo_Id"" = d.""Grupo_Id""
   AND EXISTS (SELECT 1 FROM ""Tb_Grupo"" g2 WHERE g2.""Grupo_Tx_Nome"" = d.base);
");

            // 2) Se SOBRARAM duplicados por diferença de caixa/espaços, apague mais uma rodada (mantém o menor Grupo_Id)
            b.Sql(@"
DELETE FROM ""Tb_Grupo"" g
 USING ""Tb_Grupo"" g2
 WHERE g.""Grupo_Tx_Nome"" <> g2.""Grupo_Tx_Nome""
   AND TRIM(UPPER(g.""Grupo_Tx_Nome"")) = TRIM(UPPER(g2.""Grupo_Tx_Nome""))
   AND g.""Grupo_Id"" > g2.""Grupo_Id"";
");

            // 3) Índice único CI (case-insensitive) na coluna real
            b.Sql(@"
DROP INDEX IF EXISTS ""UX_Grupo_Nome_CI"";
CREATE UNIQUE INDEX ""UX_Grupo_Nome_CI"" ON ""Tb_Grupo"" (UPPER(""Grupo_Tx_Nome""));
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            var b = migrationBuilder;
            // Only the index is dropped; rows deleted by Up stay deleted.
            b.Sql(@"DROP INDEX IF EXISTS ""UX_Grupo_Nome_CI"";");
        }
    }
}
