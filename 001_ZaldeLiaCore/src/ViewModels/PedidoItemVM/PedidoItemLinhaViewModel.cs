namespace ZaldeLia.Core.ViewModels.PedidoItemVM
{
    /// <summary>
    /// One item row of the order item list; no member is used yet.
    /// </summary>
    public class PedidoItemLinhaViewModel
    {
    }
}
