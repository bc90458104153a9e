/*
 * Edit form for an existing order identified by Id. It covers customer name, phone and optional
 * CPF, each delivery address part, delivery type, payment method with change request, the two fees
 * and the total. The Display names provide the Portuguese field labels used by the views.
 */
using ZaldeLia.Entidades.Empresa;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels
{
    public class EditarPedidoViewModel
    {
        public int Id { get; set; }

        [Display(Name = "Nome do Cliente")]
        public string NomeCliente { get; set; }

        [Display(Name = "Telefone")]
        public string TelefoneCliente { get; set; }

        [Display(Name = "CPF na Nota")]
        public bool CpfNaNota { get; set; }

        [Display(Name = "CPF do Cliente")]
        public string CpfCliente { get; set; }

        [Display(Name = "Endereço")]
        public string EnderecoEntrega { get; set; }

        [Display(Name = "Número")]
        public string NumeroEntrega { get; set; }

        [Display(Name = "Bairro")]
        public string BairroEntrega { get; set; }

        [Display(Name = "Complemento")]
        public string ComplementoEntrega { get; set; }

        [Display(Name = "Cidade")]
        public string CidadeEntrega { get; set; }

        [Display(Name = "UF")]
        public string UfEntrega { get; set; }

        [Display(Name = "CEP")]
        public string CepEntrega { get; set; }

        [Display(Name = "Tipo de Entrega")]
        public string TipoEntrega { get; set; }

        [Display(Name = "Forma de Pagamento")]
        public string FormaPagamento { get; set; }

        [Display(Name = "Quer Troco?")]
        public bool QuerTroco { get; set; }

        /// <summary>
        /// Range accepts a null value, so an empty change amount passes; a supplied value must be
        /// zero or more.
        /// </summary>
        [Display(Name = "Valor do Troco")]
        [Range(0, double.MaxValue)]
        public decimal? ValorTroco { get; set; }

        /// <summary>
        /// Like the other optional fees, null passes validation and a negative amount is rejected.
        /// </summary>
        [Display(Name = "Taxa de Entrega")]
        [Range(0, double.MaxValue)]
        public decimal? ValorTaxaEntrega { get; set; }

        [Display(Name = "Taxa da Forma de Pagamento")]
        [Range(0, double.MaxValue)]
        public decimal? ValorTaxaFormaPagamento { get; set; }

        /// <summary>
        /// Non-nullable, so a missing total binds to 0, which the zero-or-more Range still accepts.
        /// </summary>
        [Display(Name = "Valor Total")]
        [Range(0, double.MaxValue)]
        public decimal ValorTotal { get; set; }
    }
}
