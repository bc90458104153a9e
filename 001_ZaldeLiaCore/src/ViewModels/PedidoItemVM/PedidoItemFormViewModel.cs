/*
 * Form model for one order item: group, size and division ids, a quantity, selected product ids,
 * selected extras with an optional linked product, notes, and totals.
 */
using ZaldeLia.Entidades.Produto;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels.PedidoItemVM
{
    public class PedidoItemFormViewModel
    {
        public int IdPedido { get; set; }
        public int? IdPedidoItem { get; set; }

        public int? IdGrupo { get; set; }
        public int? IdTamanho { get; set; }
        public int? IdDivisao { get; set; }

        /// <summary>
        /// Starts at 1, so a fresh form adds a single unit.
        /// </summary>
        public int Quantidade { get; set; } = 1;

        public List<int> ProdutosSelecionados { get; set; } = new();

        // ✅ CSV para pegar no POST bruto
        public string? ProdutosSelecionadosCsv { get; set; }

        // 🔥 Fallback CSV (POST)
        public string? ExtrasSelecionadosRaw { get; set; }

        public List<PedidoItemExtraSelViewModel> ExtrasSelecionados { get; set; } = new();

        public string? Observacoes { get; set; }

        // ✅ Totais calculados no backend
        public decimal ValorUnitario { get; set; }
        public decimal ValorTotal { get; set; }
    }

    public class PedidoItemExtraSelViewModel
    {
        public int IdExtra { get; set; }

        // 👇 vínculo com o produto real
        public int? IdProdutoVinculado { get; set; }

        /// <summary>
        /// Defaults to 1, so a bound extra without a quantity counts once.
        /// </summary>
        public int Quantidade { get; set; } = 1;
    }
}
