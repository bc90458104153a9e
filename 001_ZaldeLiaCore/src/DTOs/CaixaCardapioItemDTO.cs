/*
 * Flat item entry: id, name, an image url that starts as an empty string though typed nullable, a
 * TipoItemCardapio, PermiteContinuo and a product count.
 */
using ZaldeLia.Core.DTOs;

namespace ZaldeLia.Core.DTOs;

public sealed class CaixaCardapioItemDTO
{
    public int Id { get; set; }
    public string Nome { get; set; } = string.Empty;
    public string? ImagemUrl { get; set; } = string.Empty;
    public TipoItemCardapio Tipo { get; set; }
    public bool PermiteContinuo { get; set; }
    public int QuantidadeProdutos { get; set; }
}
