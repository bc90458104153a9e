/*
 * Division option with its name and how many parts it splits into.
 */
namespace ZaldeLia.Core.DTOs;

public class DivisaoDto
{
    public int Id { get; set; }
    public string NomeDivisao { get; set; } = string.Empty;
    public int QuantidadeDivisoes { get; set; }
}
