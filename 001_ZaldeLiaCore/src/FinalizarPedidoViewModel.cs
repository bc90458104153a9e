/*
 * Carries the data of an order being finalized: the slug, service type, address and payment data,
 * confirmed items and monetary totals, plus optional coupon, table and store-customer references.
 * Only Slug is marked required for model validation.
 */
using ZaldeLia.Core.ViewModels;
using System.ComponentModel.DataAnnotations;

public class FinalizarPedidoViewModel
{
    [Required]
    public string Slug { get; set; }

    public TipoAtendimento? TipoAtendimento { get; set; }

    public ModalPedidoEnderecoViewModel Endereco { get; set; }

    public ModalPedidoPagamentoViewModel Pagamento { get; set; }

    public List<PedidoConfirmacaoViewModel> Itens { get; set; }

    public decimal TotalPedido { get; set; }
    public decimal TaxaEntrega { get; set; }
    public decimal TotalFinal { get; set; }
    public decimal? DescontoCupom { get; set; }
    public string? CupomCodigo { get; set; }
    public int? IdCupomDesconto { get; set; }
    public int? IdMesa { get; set; }
    public string? MesaNumero { get; set; }
    public int? IdClienteLoja { get; set; }
}
