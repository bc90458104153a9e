/*
 * Renames nine columns and five indexes of the empresa_template_comprovante table from
 * underscore-separated names to run-together names, as an Entity Framework Core migration bound to
 * ZaldeLiaDbContext. Up applies the new names and Down puts every old name back, so the migration
 * can be rolled back without losing data. Each rename works on the live name in the database, so
 * Up expects the old names to exist and Down expects the new ones. EF Core records the migration
 * id in its history table and uses it to decide whether Up has already run.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20260208134441_PadraoRenameTable")]
    public partial class PadraoRenameTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameColumn changes only the column name, so existing rows and their values stay in
            // place. If the database has no column with the old name, the statement fails and the
            // migration stops.
            migrationBuilder.RenameColumn(
                name: "id_empresa",
                table: "empresa_template_comprovante",
                newName: "idempresa");

            migrationBuilder.RenameColumn(
                name: "largura_mm",
                table: "empresa_template_comprovante",
                newName: "larguramm");

            migrationBuilder.RenameColumn(
                name: "conteudo_delta",
                table: "empresa_template_comprovante",
                newName: "conteudodelta");

            migrationBuilder.RenameColumn(
                name: "html_preview",
                table: "empresa_template_comprovante",
                newName: "htmlpreview");

            migrationBuilder.RenameColumn(
                name: "data_criacao",
                table: "empresa_template_comprovante",
                newName: "datacriacao");

            migrationBuilder.RenameColumn(
                name: "data_alteracao",
                table: "empresa_template_comprovante",
                newName: "dataalteracao");

            migrationBuilder.RenameColumn(
                name: "id_usuario_criacao",
                table: "empresa_template_comprovante",
                newName: "idusuariocriacao");

            migrationBuilder.RenameColumn(
                name: "id_usuario_alteracao",
                table: "empresa_template_comprovante",
                newName: "idusuarioalteracao");

            // Only the underscore is dropped here: largurareal_mm becomes largurarealmm. This
            // column already had a half-joined name, so an exact string match is needed.
            migrationBuilder.RenameColumn(
                name: "largurareal_mm",
                table: "empresa_template_comprovante",
                newName: "largurarealmm");

            // The index renames are not just the old names without underscores.
            // ix_empresa_template_comprovante_id_empresa becomes ixtemplatecomprovanteidempresa,
            // which drops the whole empresa_ segment as well. Down has to restore the full old
            // string, not rebuild it from the new one.
            migrationBuilder.RenameIndex(
                name: "ix_empresa_template_comprovante_id_empresa",
                table: "empresa_template_comprovante",
                newName: "ixtemplatecomprovanteidempresa");

            migrationBuilder.RenameIndex(
                name: "ix_template_comprovante_empresa_ativo",
                table: "empresa_template_comprovante",
                newName: "ixtemplatecomprovanteempresaativo");

            // Only the index name changes; its uniqueness and its columns stay as they are.
            migrationBuilder.RenameIndex(
                name: "ux_template_comprovante_um_ativo_por_empresa",
                table: "empresa_template_comprovante",
                newName: "uxtemplatecomprovanteumativoporempresa");

            migrationBuilder.RenameIndex(
                name: "ix_empresa_template_comprovante_id_usuario_criacao",
                table: "empresa_template_comprovante",
                newName: "ixtemplatecomprovanteidusuariocriacao");

            migrationBuilder.RenameIndex(
                name: "ix_empresa_template_comprovante_id_usuario_alteracao",
                table: "empresa_template_comprovante",
                newName: "ixtemplatecomprovanteidusuarioalteracao");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up by swapping name and newName in each call. It renames the indexes
            // first and the columns after, the opposite of the order in Up. Any change to a name
            // in Up has to be mirrored here, or a rollback will look for a name that does not
            // exist.
            migrationBuilder.RenameIndex(
                name: "ixtemplatecomprovanteidempresa",
                table: "empresa_template_comprovante",
                newName: "ix_empresa_template_comprovante_id_empresa");

            migrationBuilder.RenameIndex(
                name: "ixtemplatecomprovanteempresaativo",
                table: "empresa_template_comprovante",
                newName: "ix_template_comprovante_empresa_ativo");

            migrationBuilder.RenameIndex(
                name: "uxtemplatecomprovanteumativoporempresa",
                table: "empresa_template_comprovante",
                newName: "ux_template_comprovante_um_ativo_por_empresa");

            migrationBuilder.RenameIndex(
                name: "ixtemplatecomprovanteidusuariocriacao",
                table: "empresa_template_comprovante",
                newName: "ix_empresa_template_comprovante_id_usuario_criacao");

            migrationBuilder.RenameIndex(
                name: "ixtemplatecomprovanteidusuarioalteracao",
                table: "empresa_template_comprovante",
                newName: "ix_empresa_template_comprovante_id_usuario_alteracao");

            // After these column renames, the table again matches the names the earlier migrations
            // created.
            migrationBuilder.RenameColumn(
                name: "idempresa",
                table: "empresa_template_comprovante",
                newName: "id_empresa");

            migrationBuilder.RenameColumn(
                name: "larguramm",
                table: "empresa_template_comprovante",
                newName: "largura_mm");

            migrationBuilder.RenameColumn(
                name: "conteudodelta",
                table: "empresa_template_comprovante",
                newName: "conteudo_delta");

            migrationBuilder.RenameColumn(
                name: "htmlpreview",
                table: "empresa_template_comprovante",
                newName: "html_preview");

            migrationBuilder.RenameColumn(
                name: "datacriacao",
                table: "empresa_template_comprovante",
                newName: "data_criacao");

            migrationBuilder.RenameColumn(
                name: "dataalteracao",
                table: "empresa_template_comprovante",
                newName: "data_alteracao");

            migrationBuilder.RenameColumn(
                name: "idusuariocriacao",
                table: "empresa_template_comprovante",
                newName: "id_usuario_criacao");

            migrationBuilder.RenameColumn(
                name: "idusuarioalteracao",
                table: "empresa_template_comprovante",
                newName: "id_usuario_alteracao");

            // largurarealmm goes back to largurareal_mm, the mixed form it had before Up ran.
            migrationBuilder.RenameColumn(
                name: "largurarealmm",
                table: "empresa_template_comprovante",
                newName: "largurareal_mm");
        }
    }
}
