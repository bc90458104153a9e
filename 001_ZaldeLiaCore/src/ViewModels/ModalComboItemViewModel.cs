using ZaldeLia.Entidades.Combo;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class ModalComboItemViewModel
{
    public int IdCombo { get; set; }

    public ZaldeLia.Entidades.Combo.ComboItem Item { get; set; } = new();

    /// <summary>
    /// Alias of GrupoOptions; both names read and write the same list, so either can be bound.
    /// </summary>
    public List<SelectListItem> GruposOptions
    {
        get => GrupoOptions;
        set => GrupoOptions = value;
    }

    public List<SelectListItem> GrupoOptions { get; set; } = new();

    /// <summary>
    /// How the item's value is set; ValorItem may be null when the chosen type needs no value.
    /// </summary>
    public TipoValorItemCombo TipoValorItem { get; set; }

    public decimal? ValorItem { get; set; }

    /// <summary>
    /// Null when no product group is chosen.
    /// </summary>
    public int? IdGrupoProduto { get; set; }

    /// <summary>
    /// Produtos elegíveis ao item (pré-calculado pelo controller).
    /// </summary>
    public List<ProdutoComboPermissaoViewModel> ProdutosDisponiveis { get; set; } = new();
}

/// <summary>
/// Produto disponível para seleção em um item de combo.
/// </summary>
public class ProdutoComboPermissaoViewModel
{
    public int IdProduto { get; set; }
    public string NomeProduto { get; set; } = string.Empty;
    public decimal PrecoProduto { get; set; }
    public int IdGrupoProduto { get; set; }
    public string NomeGrupo { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true, so an entry built without setting Ativo counts as active.
    /// </summary>
    public bool Ativo { get; set; } = true;
}

/// <summary>
/// Grupo de produtos com seus produtos, para a view de detalhes do combo.
/// </summary>
public class GrupoProdutosComboViewModel
{
    public int IdGrupoProduto { get; set; }
    public string NomeGrupo { get; set; } = string.Empty;
    public List<ProdutoComboPermissaoViewModel> Produtos { get; set; } = new();
}

/// <summary>
/// ViewModel do modal read-only que mostra todos os produtos elegíveis de um item de combo, agrupados por grupo de produto.
/// </summary>
public class ModalComboProdutosViewModel
{
    public int IdCombo { get; set; }
    public int IdItem { get; set; }
    /// <summary>
    /// Group id used to represent the item; Grupos holds every eligible group.
    /// </summary>
    public int IdGrupoProdutoRepresentante { get; set; }
    public string? Agrupamento { get; set; }
    public List<GrupoProdutosComboViewModel> Grupos { get; set; } = new();
}
