/*
 * Bundles in-store products and combos; both init-only lists start empty.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

public sealed class CatalogoPresencialDTO
{
    public List<ProdutoPresencialDTO> Produtos { get; init; } = new();
    public List<ComboPresencialDTO> Combos { get; init; } = new();
}
