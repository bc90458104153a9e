/*
 * Coupon state held for an order: code, discount amount, message and optional coupon id.
 */
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Core.ViewModels
{
    public class PedidoCupomSessionViewModel
    {
        public string Codigo { get; set; } = "";
        public decimal Desconto { get; set; }
        public string Mensagem { get; set; }
        public int? IdCupom { get; set; }
    }
}
