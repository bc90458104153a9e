/*
 * Form data for an order's payment step: the chosen method, the change request, the method
 * options, and a fee lookup keyed by method string. It also carries the delivery fee, the method
 * fee, and the discount, subtotal and total amounts.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels.EditarPedidoVM
{
    public class EditarPedidoPagamentoViewModel
    {
        public int Id { get; set; }

        public string? FormaPagamento { get; set; }
        public bool QuerTroco { get; set; }
        public decimal? ValorTroco { get; set; }

        public List<SelectListItem> FormasPagamentoOptions { get; set; } = new();
        public Dictionary<string, decimal> TaxaPorForma { get; set; } = new();

        public decimal? ValorTaxaEntrega { get; set; }
        public decimal? ValorTaxaFormaPagamento { get; set; }

        public decimal Desconto { get; set; }
        public decimal Subtotal { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
