/*
 * Binds the payment modal: the chosen method, change request, CPF for the receipt, delivery or
 * pickup choice, payment-method fee details, select options and coupon discount. Attributes
 * validate the required and formatted fields. FormaPagamentoSelecionada, FormaPagamentoValida and
 * ObterErroFormaPagamento check the chosen method against FormaPagamentoOptions.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class ModalPedidoPagamentoViewModel
{
    [Required(ErrorMessage = "O método de pagamento é obrigatório.")]
    public string? MetodoPagamento { get; set; }

    // Troco
    public bool SolicitaTroco { get; set; }
    /// <summary>
    /// Range skips null, so a null ValorTroco passes validation; a value that is set must be at
    /// least 0.01.
    /// </summary>
    [Display(Name = "Valor do Troco")]
    [Range(0.01, double.MaxValue, ErrorMessage = "Informe um valor de troco válido.")]
    public decimal? ValorTroco { get; set; }

    // NFC-e
    public bool IncluirCPF { get; set; }
    /// <summary>
    /// Only the masked form passes, e.g. 111.222.333-44 matches but 11122233344 does not; a null
    /// CPFNota is not checked by the pattern.
    /// </summary>
    [Display(Name = "CPF na Nota")]
    [RegularExpression(@"^\d{3}\.\d{3}\.\d{3}\-\d{2}$", ErrorMessage = "CPF inválido.")]
    public string? CPFNota { get; set; }

    // Entrega/Retirada
    [Required(ErrorMessage = "Informe se será entrega ou retirada.")]
    public string? EntregaOuRetirada { get; set; } // "entrega" | "retirada"
    public bool PermiteEntrega { get; set; }
    public bool PermiteRetirada { get; set; }
    public bool PermiteConsumoLocal { get; set; }
    public decimal? ValorTaxaEntrega { get; set; }

    public string? ChavePix { get; set; }
    public string? NomeDestinatario { get; set; }
    public string? Banco { get; set; }
    public string? FormaPagamentoNome { get; set; }
    public string? FormaPagamentoCodigoTerceiro { get; set; }
    public decimal? TaxaFormaPagamentoPercentual { get; set; }
    public decimal? ValorTaxaFormaPagamento { get; set; }

    // Opções do select
    public List<SelectListItem> FormaPagamentoOptions { get; set; } = new();

    // Cupom
    [Display(Name = "Cupom de Desconto")]
    public string? CupomCodigo { get; set; }
    public int? IdCupomDesconto { get; set; }

    [Display(Name = "Desconto aplicado")]
    [Range(0, double.MaxValue)]
    public decimal ValorDescontoAplicado { get; set; }

    public bool FormaPagamentoSelecionada
        => !string.IsNullOrWhiteSpace(MetodoPagamento);

    /// <summary>
    /// With no options (null or empty list), any non-blank method counts as valid; otherwise the
    /// method must equal some option's non-blank Value ignoring case, e.g. "pix" matches an option
    /// valued "PIX".
    /// </summary>
    public bool FormaPagamentoValida
        => FormaPagamentoSelecionada
           && (FormaPagamentoOptions is null
               || FormaPagamentoOptions.Count == 0
               || FormaPagamentoOptions.Any(o =>
                    o != null
                    && !string.IsNullOrWhiteSpace(o.Value)
                    && string.Equals(o.Value, MetodoPagamento, StringComparison.OrdinalIgnoreCase)));

    /// <summary>
    /// Returns the message of the first failing check, a missing selection before an invalid one,
    /// or null when the method is acceptable.
    /// </summary>
    public string? ObterErroFormaPagamento()
    {
        if (!FormaPagamentoSelecionada)
        {
            return "Selecione uma forma de pagamento.";
        }

        if (!FormaPagamentoValida)
        {
            return "A forma de pagamento selecionada é inválida para esta loja.";
        }

        return null;
    }
}
