/*
 * Records a reprint request for an order with its company, cash-register and automation-instance
 * ids, a text status, claim and expiry times, the requesting user, attempt count and last error,
 * all times in UTC.
 */
namespace ZaldeLia.Entidades.Pedido
{
    public sealed class PedidoReimpressao
    {
        public long Id { get; set; }
        public int IdPedido { get; set; }
        public int IdEmpresa { get; set; }
        public string CaixaId { get; set; }
        public string AutomationInstance { get; set; }
        /// <summary>
        /// Status starts as the text Pending, while SolicitadoEmUtc has no default.
        /// </summary>
        public string Status { get; set; } = "Pending";
        public DateTime? ClaimEmUtc { get; set; }
        public DateTime? ExpiraEmUtc { get; set; }
        public DateTime SolicitadoEmUtc { get; set; }
        public int UsuarioId { get; set; }
        public DateTime? ProcessadoEmUtc { get; set; }
        public int Tentativas { get; set; }
        public string UltimoErro { get; set; }
        public Pedido Pedido { get; set; }
    }
}
