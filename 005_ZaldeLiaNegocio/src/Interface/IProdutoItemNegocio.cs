/*
 * Contract for the lookups behind building an order item: a company's active groups, their sizes,
 * allowed divisions and extra groups, products and extras priced for an optional size, grouping
 * rules, and a recalculation of an order's totals.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels.PedidoItemVM;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IProdutoItemNegocio
    {
        Task<List<GrupoDto>> BuscarGruposAtivosAsync(int idEmpresa);
        Task<GrupoDto?> BuscarGrupoPorIdAsync(int idEmpresa, int idGrupo);
        Task<List<TamanhoPresencialDTO>> BuscarTamanhosAtivosDoGrupoAsync(int idEmpresa, int idGrupo);
        Task<List<DivisaoDto>> BuscarDivisoesPermitidasDoGrupoAsync(int idEmpresa, int idGrupo);
        Task<int> ObterQtdePartesDivisaoAsync(int idEmpresa, int idDivisao);

        /// <summary>
        /// Takes a division's part count, the kind of value ObterQtdePartesDivisaoAsync returns,
        /// rather than the division id.
        /// </summary>
        Task<List<int>> ObterIdsPermitidosPorAgrupamentoEDivisaoAsync(int idEmpresa, int idGrupoBase, int qtdePartes);
        /// <summary>
        /// A null idTamanho is accepted here and in the other size-priced lookups.
        /// </summary>
        Task<List<ProdutoCalcDto>> BuscarProdutosPorIdsComValorTamanhoAsync(int idEmpresa, List<int> idsProdutos, int? idTamanho);

        Task<List<ProdutoCalcDto>> BuscarProdutosAtivosPorGruposEValorTamanhoAsync(int idEmpresa,List<int> idsGrupos,int? idTamanho);

        Task<List<GrupoExtraDto>> BuscarGruposExtrasAtivosDoGrupoAsync(int idEmpresa, int idGrupo);
        Task<List<ExtraCalcDto>> BuscarExtrasPorIdsComValorTamanhoAsync(int idEmpresa, List<int> idsExtras, int? idTamanho);

        Task<List<ExtraCalcDto>> BuscarExtrasAtivosPorGrupoExtraComValorTamanhoAsync(int idEmpresa, int idGrupoExtra, int? idTamanho);

        Task<List<DivisaoDto>> BuscarDivisoesPermitidasDoTamanhoAsync(int idEmpresa, int idTamanho);
        Task<AgrupamentoRegrasVm> ObterRegrasAgrupamentoAsync(int idEmpresa, int idGrupoBase, int? idTamanho);

        /// <summary>
        /// Its int result matches the maxQtde parameter of BuscarDivisoesAteQtdeAsync.
        /// </summary>
        Task<int> ObterMaxQtdeDivisaoDoGrupoAsync(int idEmpresa, int idGrupo, int? idTamanho);
        Task<List<DivisaoDto>> BuscarDivisoesAteQtdeAsync(int idEmpresa, int maxQtde);
        Task<DivisaoDto?> BuscarDivisaoPorIdAsync(int idEmpresa, int idDivisao);

        Task<RecalcPedidoTotaisResultVm> RecalcularTotaisPedidoAsync(int idEmpresa, int idPedido);
    }
}
