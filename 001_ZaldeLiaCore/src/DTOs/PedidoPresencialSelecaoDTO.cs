namespace ZaldeLia.Core.DTOs;

public sealed class PedidoPresencialSelecaoDTO
{
    /// <summary>
    /// Grupo da secao da caixa.
    /// Ex.: Salgadas, Doces, Resto do mundo.
    /// </summary>
    public int IdGrupo { get; set; }

    /// <summary>
    /// Produto escolhido dentro da secao.
    /// </summary>
    public int IdItem { get; set; }

    /// <summary>
    /// Defaults to one, so a selection sent without a quantity counts once.
    /// </summary>
    public int Quantidade { get; set; } = 1;
}
