/*
 * Declares per-company delivery-fee rule operations: saving kilometre bands, listing active rules,
 * deleting by TipoRegraEntrega, and exporting bands.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface
{
    public interface ITaxaEntregaRegraNegocio
    {
        /// <summary>
        /// substituirTudo defaults to true unless the caller passes false.
        /// </summary>
        Task<(bool ok, string msg)> SalvarFaixasKmAsync(int idEmpresa, IEnumerable<TaxaKmEntradaDTO> faixas, Usuario usuario, bool substituirTudo = true);
        Task<(List<TaxaEntregaRegra> data, bool ok, string msg)> ListarAtivasPorEmpresaAsync(int idEmpresa);
        Task<(bool ok, string msg)> ExcluirPorEmpresaAsync(int idEmpresa, TipoRegraEntrega tipo);

        Task<List<TaxaEntregaKmImportadoDTO>> ExportarFaixasKmAsync(int idEmpresa);

    }
}
