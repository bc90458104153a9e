/*
 * Holds a client list alongside the search term and nullable status filter shown with it.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels.Cliente
{
    public sealed class ClienteListaResultadoViewModel
    {
        public string? Termo { get; set; }
        public bool? Status { get; set; }
        public List<ClienteListaViewModel> Clientes { get; set; } = new();
    }
}
