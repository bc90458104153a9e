/*
 * Holds an order id and the item rows listed for that order.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels.PedidoItemVM
{
    public class PedidoItemListaViewModel
    {
        public int IdPedido { get; set; }
        public List<PedidoItemLinhaViewModel> Itens { get; set; } = new();
    }
}
