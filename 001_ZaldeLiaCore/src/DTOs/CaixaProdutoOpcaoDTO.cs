namespace ZaldeLia.Core.DTOs;

/// <summary>
/// A product offered in a box section, with its price for the chosen size.
/// </summary>
public sealed class CaixaProdutoOpcaoDTO
{
    public int Id { get; set; }
    public int IdGrupo { get; set; }
    public int? IdTamanho { get; set; }
    public string Nome { get; set; } = string.Empty;
    public string Descricao { get; set; } = string.Empty;
    public string? ImagemUrl { get; set; }
    public decimal Preco { get; set; }
}
