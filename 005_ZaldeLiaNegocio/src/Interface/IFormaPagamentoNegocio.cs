/*
 * Declares the contract for FormaPagamento: filtered listing, single read, upsert and delete
 * scoped by Usuario, plus an empresa-level listing, export to FormaPagamentoImportadoDTO and
 * lookup by codigo.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Empresa;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IFormaPagamentoNegocio
    {
        Task<(IEnumerable<FormaPagamento> lista, bool sucesso, string msg)> BuscarTodosFormaPagamentoFiltradoAsync(Usuario usuario, string? pesquisar, bool? status);
        Task<(FormaPagamento forma, bool sucesso, string msg)> ConsultarFormaPagamentoAsync(Usuario usuario, int id);
        Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(FormaPagamento forma, Usuario usuario);
        Task<(bool sucesso, string msg)> ExcluirFormaPagamentoAsync(Usuario usuario, int id);
        /// <summary>
        /// The defaults are somenteOnline true and status true, so callers who want other forms
        /// must pass these values explicitly.
        /// </summary>
        Task<(IEnumerable<FormaPagamento> lista, bool sucesso, string msg)> BuscarFormasDisponiveisParaLojaAsync(int idEmpresa, bool somenteOnline = true, bool? status = true);
        Task<List<FormaPagamentoImportadoDTO>> ExportarFormasPagamentoAsync(int idEmpresa);
        Task<FormaPagamento?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigo);
    }
}
