namespace ZaldeLia.Core.ViewModels.EditarPedidoVM
{
    /// <summary>
    /// One item row of the order edit view; no member is used yet.
    /// </summary>
    public class EditarPedidoItemLinhaViewModel
    {
    }
}
