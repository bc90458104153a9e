namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para listagem de Grupos com filtros
/// Converte parâmetros GET/POST em tipados para os dois filtros:
/// - Pesquisar (opcional): texto de busca
/// - Status (opcional): true=ativo, false=inativo, null=todos
/// </summary>
public class IndexGrupoViewModel
{
    public string? Pesquisar { get; set; }
    /// <summary>
    /// Null lists every group; true only active ones, false only inactive ones.
    /// </summary>
    public bool? Status { get; set; }

    /// <summary>
    /// Starts empty, never null, so the list view renders with no results.
    /// </summary>
    public IEnumerable<ZaldeLia.Entidades.Produto.Grupo> Grupos { get; set; } = Enumerable.Empty<ZaldeLia.Entidades.Produto.Grupo>();

    public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> StatusOptions { get; set; } = new();
}
