using System.Collections.Generic;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// View para o cliente ver os cupons do estabelecimento
    /// </summary>
    public class CupomListaModalVM
    {
        /// <summary>
        /// Public slug of the establishment whose coupons are listed.
        /// </summary>
        public string Slug { get; set; } = "";
        public decimal Subtotal { get; set; }
        /// <summary>
        /// Null when no fee applies yet.
        /// </summary>
        public decimal? Taxa { get; set; }
        /// <summary>
        /// Code of the coupon already applied, so the modal can mark it; null when none.
        /// </summary>
        public string CupomAtualCodigo { get; set; }
        /// <summary>
        /// Starts empty so the view can iterate without a null check.
        /// </summary>
        public List<CupomDisponivelVM> Itens { get; set; } = new();
    }

    public class CupomDisponivelVM
    {
        public int Id { get; set; }
        public string Codigo { get; set; } = "";
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public TipoDescontoCupom Tipo { get; set; }
        public decimal Valor { get; set; }          // Ex.: 10 (%), 5 (fixo)
        public decimal? ValorMinimo { get; set; }   // Ex.: R$50
        /// <summary>
        /// When false, MotivoNaoAplicavel holds the text shown to the customer.
        /// </summary>
        public bool AplicavelAgora { get; set; }
        public string MotivoNaoAplicavel { get; set; } // Ex.: "Valor mínimo não atingido (faltam R$ 12,00)"
    }
}
