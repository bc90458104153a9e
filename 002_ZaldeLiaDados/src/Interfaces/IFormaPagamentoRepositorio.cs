/*
 * Declares storage for payment methods. It covers save, lookups by id, external code or name,
 * listings filtered by status and online availability, and duplicate checks on name and code. It
 * also exposes a projection into FormaPagamentoRow and a raw IQueryable.
 */
using ZaldeLia.Entidades.Empresa;
using System.Linq;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IFormaPagamentoRepositorio
    {
        Task<FormaPagamento> SalvarAsync(FormaPagamento forma);
        Task<FormaPagamento?> BuscarPorIdAsync(int id);
        Task<FormaPagamento?> ConsultaAsync(Usuario usuario, int idForma);
        Task<List<FormaPagamento>> BuscarTodosAsync(Usuario usuario);
        Task<List<FormaPagamento>> BuscarTodosFiltradoAsync(Usuario usuario, string consulta, bool? status);
        /// <summary>
        /// idIgnorar defaults to 0, and a nonzero value leaves that record out of the duplicate
        /// check.
        /// </summary>
        Task<bool> ExisteOutroComMesmoNomeAsync(int idEmpresa, string nome, int idIgnorar = 0);
        Task<bool> ExisteOutroComMesmoCodigoAsync(int idEmpresa, string codigoTerceiro, int idIgnorar = 0);
        Task ExcluirAsync(int idForma);
        Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int idEmpresa);
        /// <summary>
        /// Each null filter leaves that criterion out, so passing null for both returns every
        /// method of the company.
        /// </summary>
        Task<List<FormaPagamento>> BuscarPorEmpresaAsync(int idEmpresa, bool? status, bool? disponivelOnline);
        Task<FormaPagamento?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigo);
        Task<FormaPagamento?> ObterPorCodigoAsync(int idEmpresa, string codigoTerceiro);
        Task<FormaPagamento?> ObterPorNomeAsync(int idEmpresa, string nome);
        Task<List<FormaPagamentoRow>> ListarFormasPagamentoAsync(int idEmpresa);
        /// <summary>
        /// Returns a composable query, so the caller chooses filters, projection and when it runs.
        /// </summary>
        IQueryable<FormaPagamento> QueryFormasPagamento();
    }
}
