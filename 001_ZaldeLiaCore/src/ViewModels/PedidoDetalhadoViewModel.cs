/*
 * Gathers a whole order for display: header data, confirmed item lines, the address and payment
 * modals, fees, the coupon, and totals computed from these values.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaldeLia.Core.ViewModels;

public class PedidoDetalhadoViewModel
{
    public int IdPedido { get; set; }
    public DateTime DataCriacao { get; set; }
    public string Status { get; set; } = string.Empty;

    public int? IdMesa { get; set; }
    public string? NomeMesa { get; set; }

    // “retirada” | “entrega” | “consumo_local”
    public string EntregaOuRetirada { get; set; } = string.Empty;

    // Taxa de entrega aplicada no pedido (0 se não houver)
    public decimal TaxaEntrega { get; set; }

    public List<PedidoConfirmacaoViewModel> Itens { get; set; } = new();

    public ModalPedidoEnderecoViewModel? Endereco { get; set; }
    public ModalPedidoPagamentoViewModel? Pagamento { get; set; }

    // Helpers comuns
    public decimal TotalItens => Itens?.Sum(i => i.Total) ?? 0m;
    public decimal TotalPedido => TotalItens;
    public bool TemCombo { get; set; }
    public decimal? ValorTaxaFormaPagamento { get; set; }
    public decimal? TaxaFormaPagamentoPercentual { get; set; }

    // Cupom
    public string? CupomCodigo { get; set; }
    public int? IdCupomDesconto { get; set; }

    public decimal ValorDescontoAplicado { get; set; }

    // Conveniências para a UI
    public decimal DescontoCupom { get => ValorDescontoAplicado; set => ValorDescontoAplicado = value; }
    /// <summary>
    /// Adds the item total, the delivery fee and the payment-method fee, counting a null method fee
    /// as 0, e.g. 50 + 8 + 2 = 60.
    /// </summary>
    public decimal TotalBruto
        => TotalItens + TaxaEntrega + (ValorTaxaFormaPagamento ?? 0m);

    /// <summary>
    /// Subtracts the coupon discount and stops at zero, e.g. a gross total of 60 with a discount of
    /// 70 gives 0, not -10.
    /// </summary>
    public decimal TotalGeral
        => Math.Max(0m, TotalBruto - ValorDescontoAplicado);
}
