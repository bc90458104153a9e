using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

/// <summary>
/// One flavour section of a box, with the products and splits offered in it.
/// </summary>
public sealed class CaixaGrupoProdutosDTO
{
    public int IdGrupo { get; set; }
    public string NomeGrupo { get; set; } = string.Empty;

    /// <summary>
    /// Quantidade maxima que o cliente pode escolher dentro desse grupo.
    /// Hoje a regra principal usa 1; mantemos campo por seguranca de compatibilidade.
    /// </summary>
    public int MaxSelecoes { get; set; } = 1;

    /// <summary>
    /// Splits offered for this section alone.
    /// </summary>
    public List<DivisaoPresencialDTO> Divisoes { get; set; } = new();
    public List<CaixaProdutoOpcaoDTO> Produtos { get; set; } = new();
}
