/*
 * Read-only category summary: id, name and how many products it counts.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class CategoriaPresencialDTO
{
    public int Id { get; init; }
    public string Nome { get; init; } = string.Empty;
    public int QuantidadeProdutos { get; init; }
}
