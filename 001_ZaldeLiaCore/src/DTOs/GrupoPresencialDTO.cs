/*
 * In-store group; MaxDivisoes defaults to 1 when not initialised.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class GrupoPresencialDTO
{
    public int Id { get; init; }
    public string Nome { get; init; } = string.Empty;
    public int MaxDivisoes { get; init; } = 1;
}
