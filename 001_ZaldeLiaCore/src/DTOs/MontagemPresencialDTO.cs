/*
 * Assembly options for a product: groups, flavours, sizes, divisions and complements, each an
 * init-only list that starts empty.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

public sealed class MontagemPresencialDTO
{
    public List<GrupoPresencialDTO> Grupos { get; init; } = new();
    public List<SaborPresencialDTO> Sabores { get; init; } = new();
    public List<TamanhoPresencialDTO> Tamanhos { get; init; } = new();
    public List<DivisaoPresencialDTO> Divisoes { get; init; } = new();
    public List<ComplementoPresencialDTO> Complementos { get; init; } = new();
}
