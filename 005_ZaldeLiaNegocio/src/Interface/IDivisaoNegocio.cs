/*
 * Declares reads and writes for Divisao records and their GrupoDivisao links to a grupo. It mixes
 * view-model methods for a modal with entity lookups by empresa, id or idTipoUso.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Negocio.Interface
{
    public interface IDivisaoNegocio
    {
        Task<DivisaoViewModel> ObterModalDivisaoAsync(Usuario usuario, int idGrupo);
        Task<DivisaoViewModel> BuscarDivisoesPorTipoUsoAsync(int idTipoUso, int idGrupo);
        Task<(bool sucesso, string msg)> SalvarDivisaoGrupoAsync(Usuario usuario, DivisaoViewModel vm);
        Task<List<Divisao>> BuscarDivisoesPadraoAsync(int idEmpresa);
        /// <summary>
        /// The result is nullable, so callers must handle a missing Divisao.
        /// </summary>
        Task<Divisao?> BuscarDivisaoPorIdAsync(int idDivisao);
        Task SalvarGrupoDivisoesAsync(List<GrupoDivisao> relacoes);
        /// <summary>
        /// Takes a raw fraciona string and returns plain strings, not entities.
        /// </summary>
        Task<List<string>> ObterDivisoesPorFracionaAsync(int idEmpresa, string fraciona);

    }
}
