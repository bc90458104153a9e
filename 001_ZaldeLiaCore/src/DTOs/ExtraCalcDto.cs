namespace ZaldeLia.Core.DTOs;

/// <summary>
/// Extra with its group id and name, description and value; UsoPadrao is a nullable bool, so unset
/// differs from false.
/// </summary>
public class ExtraCalcDto
{
    public int IdExtra { get; set; }
    public int IdGrupoExtra { get; set; }
    public string NomeGrupoExtra { get; set; } = string.Empty;
    public string Nome { get; set; } = string.Empty;
    public string? Descricao { get; set; }
    public bool? UsoPadrao { get; set; }
    public decimal Valor { get; set; }
}
