/*
 * Pairs an order id with the item rows edited for it.
 */
namespace ZaldeLia.Core.ViewModels.EditarPedidoVM
{
    public class EditarPedidoItensViewModel
    {
        public int Id { get; set; }
        public List<EditarPedidoItemLinhaViewModel> Itens { get; set; } = new();
    }
}
