/*
 * Declares storage for extra groups. It covers save, lookups, filtered listing, deletion with or
 * without the extras inside, listing with groups, and a flat export projection.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IGrupoExtraRepositorio
    {
        Task<GrupoExtra> SalvarGrupoExtraAsync(GrupoExtra grupoExtra);
        Task<GrupoExtra> BuscarPorIdAsync(int id);
        Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int id);
        Task<GrupoExtra> ConsultaGrupoExtraAsync(Usuario usuario, int idGrupoExtra);
        Task<List<GrupoExtra>> BuscarTodosGrupoExtraAsync(Usuario usuario);
        Task<List<GrupoExtra>> BuscarTodosGrupoExtraFiltradoAsync(Usuario usuario, string consulta, bool? status, int? idGrupoExtra);
        Task ExcluirGrupoExtraAsync(int idGrupoExtra);
        Task<GrupoExtra> BuscarPorIdComTamanhosEGruposAsync(Usuario usuario, int idGrupoExtra);
        Task<GrupoExtra?> ObterPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos = true);
        /// <summary>
        /// Takes a user id in addition to the group id, unlike the plain ExcluirGrupoExtraAsync.
        /// </summary>
        Task ExcluirGrupoExtraComExtrasAsync(int idGrupoExtra, int idUsuario);
        Task<List<GrupoExtra>> BuscarTodosComGruposAsync(int idEmpresa);
        Task<List<ExtraExportRow>> ListarExtrasParaExportacaoAsync(int idEmpresa);
        /// <summary>
        /// One flat row per export line. Every string property starts as an empty string, so a row
        /// built without data has no nulls.
        /// </summary>
        public sealed class ExtraExportRow
        {
            public string ListaGrupoExtra { get; set; } = string.Empty;
            public decimal Valor { get; set; }
            public string CodigoExtra { get; set; } = string.Empty;
            public string Descricao { get; set; } = string.Empty;
        }
    }
}
