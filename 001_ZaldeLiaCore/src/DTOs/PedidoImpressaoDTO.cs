/*
 * Print payload for an order: its total and printable item lines.
 */
namespace ZaldeLia.Core.DTOs;

public class PedidoImpressaoDTO
{
    public decimal ValorTotal { get; set; }
    public List<PedidoItemImpressaoDTO> Itens { get; set; } = new();
}
