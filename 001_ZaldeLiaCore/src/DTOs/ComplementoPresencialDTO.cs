/*
 * Read-only add-on for in-store sale: price, its extra group by id and name, and a flavour-use
 * flag.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class ComplementoPresencialDTO
{
    public int Id { get; init; }
    public string Nome { get; init; } = string.Empty;
    public string GrupoExtra { get; init; } = string.Empty;
    public int IdGrupoExtra { get; init; }
    public decimal Preco { get; init; }
    public bool PermiteUsoSabor { get; init; }
}
