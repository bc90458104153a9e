namespace ZaldeLia.Core.DTOs;

public sealed class PedidoPresencialComplementoDTO
{
    public int IdComplemento { get; set; }

    // Regra nova:
    // extra que permite uso sabor pode ir para a pizza inteira ou para um sabor especifico.
    public int? IdSabor { get; set; }

    /// <summary>
    /// Defaults to one unit.
    /// </summary>
    public int Quantidade { get; set; } = 1;
}
