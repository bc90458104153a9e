namespace ZaldeLia.Core.DTOs;

/// <summary>
/// Element type that lists name and no code fills or reads yet.
/// </summary>
public class ProdutoCalcDto
{
}
