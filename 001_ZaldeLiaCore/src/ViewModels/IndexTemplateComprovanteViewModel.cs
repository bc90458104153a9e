using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para listagem de Templates de Comprovante com filtros
/// Converte parâmetros GET/POST em tipados para os filtros:
/// - Pesquisar (opcional): texto de busca pelo nome do template
/// - Status (opcional): true=ativo, false=inativo, null=todos
/// - LarguraMm (opcional): filtro por largura (58 ou 80)
/// </summary>
public class IndexTemplateComprovanteViewModel
{
    public string? Pesquisar { get; set; }
    public bool? Status { get; set; }
    /// <summary>
    /// Paper width in millimetres; the expected values are 58 or 80, null means all widths.
    /// </summary>
    public int? LarguraMm { get; set; }

    public List<Entidades.Empresa.EmpresaTemplateComprovante> Templates { get; set; } = new();

    public List<SelectListItem> StatusOptions { get; set; } = new();

    public List<SelectListItem> LarguraOptions { get; set; } = new();
}
