using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

/// <summary>
/// One size, with the products, splits and sections that apply to it.
/// </summary>
public sealed class TamanhoPresencialDTO
{
    public int Id { get; set; }
    public string Nome { get; set; } = string.Empty;
    public int Ordem { get; set; }

    /// <summary>
    /// Marks the size shown as chosen when the screen opens.
    /// </summary>
    public bool Selecionado { get; set; }

    // Lista geral do tamanho para compatibilidade com regras já existentes.
    public List<CaixaProdutoOpcaoDTO> Produtos { get; set; } = new();

    // Divisões específicas do tamanho.
    public List<DivisaoPresencialDTO> Divisoes { get; set; } = new();

    // Secoes/grupos de sabores para modalidade Meio a Meio.
    public List<CaixaGrupoProdutosDTO> Secoes { get; set; } = new();
}
