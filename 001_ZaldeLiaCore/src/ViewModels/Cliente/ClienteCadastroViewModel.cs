namespace ZaldeLia.Core.ViewModels.Cliente
{
    /// <summary>
    /// Base of the customer detail view; no member is used yet.
    /// </summary>
    public class ClienteCadastroViewModel
    {
    }

    /// <summary>
    /// One row of the customer list; no member is used yet.
    /// </summary>
    public sealed class ClienteListaViewModel
    {
    }
}
