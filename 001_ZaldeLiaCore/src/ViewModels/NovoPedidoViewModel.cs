/*
 * Binds the new-order form: name and phone are required, while CpfCliente, IdMesa and TipoEntrega
 * carry no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels;

public class NovoPedidoViewModel
{
    [Required(ErrorMessage = "Informe o nome do cliente.")]
    public string? NomeCliente { get; set; }

    [Required(ErrorMessage = "Informe o telefone do cliente.")]
    public string? TelefoneCliente { get; set; }

    public bool CpfNaNota { get; set; }
    public string? CpfCliente { get; set; }

    public int? IdMesa { get; set; }

    public string TipoEntrega { get; set; } = "consumo_local"; // entrega | retirada | consumo_local
}
