/*
 * In-store product with price, group and complements; Montagem is nullable, so assembly options
 * may be absent, while complements default to an empty list.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

public sealed class ProdutoPresencialDTO
{
    public int Id { get; init; }
    public string Nome { get; init; } = string.Empty;
    public string Grupo { get; init; } = string.Empty;
    public int IdGrupo { get; init; }
    public decimal Preco { get; init; }
    public MontagemPresencialDTO? Montagem { get; init; }
    public List<ComplementoPresencialDTO> Complementos { get; init; } = new();
}
