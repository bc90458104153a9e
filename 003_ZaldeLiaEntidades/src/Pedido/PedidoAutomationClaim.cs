/*
 * Records one claim of an order by an automation instance at a caixa, with claim and expiry times,
 * receipt and processing confirmations, and a text status that starts as Claimed. CaixaId here is
 * a string, while MonitoramentoLocal keeps CaixaId as an int.
 */
using ZaldeLia.Entidades.Empresa;
using System;

namespace ZaldeLia.Entidades.Pedido
{
    public sealed class PedidoAutomationClaim
    {
        public long Id { get; set; }
        public int IdPedido { get; set; }
        public int IdEmpresa { get; set; }
        public string CaixaId { get; set; } = "";
        public string ClaimId { get; set; } = "";
        public string InstanciaAutomationId { get; set; } = "";
        public DateTime DataClaimUtc { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// Has no default, so it stays DateTime.MinValue unless assigned.
        /// </summary>
        public DateTime ExpiraEmUtc { get; set; }
        public DateTime? DataConfirmacaoRecebimentoUtc { get; set; }
        public DateTime? DataProcessamentoUtc { get; set; }
        public string Status { get; set; } = "Claimed";

        public Pedido? Pedido { get; set; }
        public EmpresaContratante? Empresa { get; set; }
    }
}
