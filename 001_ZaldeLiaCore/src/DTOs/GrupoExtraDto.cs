/*
 * Extra group with a flavour-use flag and nullable minimum and maximum quantities, so unset
 * differs from zero.
 */
namespace ZaldeLia.Core.DTOs;

public class GrupoExtraDto
{
    public int Id { get; set; }
    public string NomeGrupoExtra { get; set; } = string.Empty;
    public bool PermiteUsoSabor { get; set; }
    public int? QuantidadeMaxima { get; set; }
    public int? QuantidadeMinima { get; set; }
}
