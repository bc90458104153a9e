/*
 * Feeds the order modal with the order, the company, detailed item lines and dates, plus read-only
 * shortcuts to the order's comanda id, number and status. These shortcuts return null when Pedido
 * or its Comanda is null, so they never throw.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.ViewModels;

public class ModalPedidoViewModel
{
    public Pedido? Pedido { get; set; } = new();
    public EmpresaContratante? Empresa { get; set; }
    public List<DetalhePedidoItemViewModel> ItensDetalhe { get; set; } = new();
    public DateTime? DataPedidoLocal { get; set; }

    // Campos de exibição seguros sem tocar no código-fonte das entidades
    public long? IdComanda => Pedido?.IdComanda;
    public long? NumeroComanda => Pedido?.Comanda?.Numero;
    public string? StatusComanda => Pedido?.Comanda?.Situacao.ToString();
    public DateTimeOffset? DataPedidoInstantUtc { get; set; }
    public string? ErrorMessage { get; set; }
}
