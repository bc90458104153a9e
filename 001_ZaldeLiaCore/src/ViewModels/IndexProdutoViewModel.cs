namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para listagem de Produtos com filtros
/// Converte parâmetros GET/POST em tipados para os dois filtros:
/// - Pesquisar (opcional): texto de busca
/// - Status (opcional): true=ativo, false=inativo, null=todos
/// </summary>
public class IndexProdutoViewModel
{
    public string? Pesquisar { get; set; }
    public bool? Status { get; set; }
    /// <summary>
    /// Optional product-group filter; null means every group. GrupoOptions supplies its choices.
    /// </summary>
    public int? GrupoId { get; set; }

    /// <summary>
    /// Starts empty, never null, so the view can enumerate it before any query runs.
    /// </summary>
    public IEnumerable<ZaldeLia.Entidades.Produto.Produto> Produtos { get; set; } = Enumerable.Empty<ZaldeLia.Entidades.Produto.Produto>();

    public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> StatusOptions { get; set; } = new();

    public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> GrupoOptions { get; set; } = new();
}
