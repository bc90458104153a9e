using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

/// <summary>
/// One order line; Tipo says what kind of record IdReferencia points to.
/// </summary>
public sealed class PedidoPresencialItemDTO
{
    public TipoItemPedidoPresencial Tipo { get; set; } = TipoItemPedidoPresencial.Produto;

    /// <summary>
    /// Its meaning depends on Tipo.
    /// </summary>
    public int IdReferencia { get; set; }

    public int? IdGrupo { get; set; }
    public int? IdDivisao { get; set; }

    public int? IdTamanho { get; set; }

    /// <summary>
    /// Starts empty; an item with no flavours sends an empty list, never null.
    /// </summary>
    public List<int> IdsSabores { get; set; } = new();

    /// <summary>
    /// Defaults to one unit.
    /// </summary>
    public int Quantidade { get; set; } = 1;

    public List<PedidoPresencialComplementoDTO> Complementos { get; set; } = new();

    /// <summary>
    /// Escolhas nas secoes da caixa de pizza.
    /// Ex.: Salgadas: Napolitana 8 fatias, Doces: Chocolate, Refrigerantes: Coca 2L.
    /// </summary>
    public List<PedidoPresencialSelecaoDTO> Selecoes { get; set; } = new();

    public string? Observacao { get; set; }
}
