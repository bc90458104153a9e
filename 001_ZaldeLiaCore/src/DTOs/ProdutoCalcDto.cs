namespace ZaldeLia.Core.DTOs;

/// <summary>
/// Product with its price for a size, used when pricing an order.
/// </summary>
public class ProdutoCalcDto
{
}
