/*
 * Declares storage for extras. It covers save, lookups by id or through a Usuario, filtered
 * listing, lookup by external code, and a check for the default-usage extra in a group. It also
 * reads limit metadata and counts sales per extra, both over a set of ids within one company.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IExtraRepositorio
    {
        Task<Extra> SalvarExtraAsync(Extra Extra);
        Task<Extra> BuscarPorIdAsync(int id);
        Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int id);
        Task<Extra> ConsultaExtraAsync(Usuario usuario, int idExtra);
        Task<List<Extra>> BuscarTodosExtraAsync(Usuario usuario);
        /// <summary>
        /// Each null filter (status, group) is passed as null rather than a sentinel value.
        /// </summary>
        Task<List<Extra>> BuscarTodosExtraFiltradoAsync(Usuario usuario, string consulta, bool? status, int? idGrupoExtra);
        Task ExcluirExtraAsync(int idExtra);
        Task<Extra> BuscarPorIdComTamanhosAsync(Usuario usuario, int idExtra);
        /// <summary>
        /// incluirExcluidos defaults to true, so a caller wanting only live extras must pass false.
        /// </summary>
        Task<Extra?> ObterPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos = true);
        /// <summary>
        /// Returns null when there is no match, and otherwise the id and name as a tuple. idIgnorar
        /// defaults to 0 so that an extra can be left out during its own edit.
        /// </summary>
        Task<(int Id, string Nome)?> BuscarUsoPadraoNoGrupoAsync(
            int idEmpresa,
            int idGrupoExtra,
            int idIgnorar = 0,
            CancellationToken ct = default);
        /// <summary>
        /// Limit type and quantity limit, keyed by extra id, within one company.
        /// </summary>
        Task<IReadOnlyDictionary<int, (int Tipo, int Limite)>> ObterMetadadosLimiteAsync(
            int idEmpresa,
            IEnumerable<int> idsExtras,
            CancellationToken ct = default);

        /// <summary>
        /// Results are keyed by extra id. The start and end are nullable, leaving either side of
        /// the period open.
        /// </summary>
        Task<IReadOnlyDictionary<int, int>> ContarVendasExtrasAsync(
            int idEmpresa,
            IEnumerable<int> idsExtras,
            DateTime? inicio,
            DateTime? fim,
            CancellationToken ct = default);
        /// <summary>
        /// Same keyed count as above, but with no period at all.
        /// </summary>
        Task<IReadOnlyDictionary<int, int>> ContarVendasExtrasTotalAsync(
         int idEmpresa,
         IEnumerable<int> idsExtras,
         CancellationToken ct = default);
    }
}
