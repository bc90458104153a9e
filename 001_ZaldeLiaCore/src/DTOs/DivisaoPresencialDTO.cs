/*
 * Settable in-store division with its id, name and part count.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class DivisaoPresencialDTO
{
    public int Id { get; set; }
    public string Nome { get; set; } = string.Empty;
    public int QuantidadePartes { get; set; }
}
