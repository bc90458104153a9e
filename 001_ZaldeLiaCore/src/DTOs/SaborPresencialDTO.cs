/*
 * Flavour with its id, name and the id of its group.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class SaborPresencialDTO
{
    public int Id { get; init; }
    public string Nome { get; init; } = string.Empty;
    public int IdGrupo { get; init; }
}
