/*
 * Records an order routed to a company cash register for processing, with an integer status,
 * creation, update and processing times, and an error message.
 */
namespace ZaldeLia.Entidades.Pedido
{
    public class PedidoProcessamentoDestino
    {
        public int Id { get; set; }
        public int IdEmpresa { get; set; }
        public int IdPedido { get; set; }
        public int IdEmpresaCaixa { get; set; }
        /// <summary>
        /// Status starts at 1 and DataCriacao at the UTC clock.
        /// </summary>
        public int Status { get; set; } = 1;
        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;
        public DateTime? DataAtualizacao { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public string MensagemErro { get; set; }

        public Pedido Pedido { get; set; }
        public ZaldeLia.Entidades.Empresa.EmpresaContratante EmpresaContratante { get; set; }
        public EmpresaCaixa EmpresaCaixa { get; set; }
    }
}
