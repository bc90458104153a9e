using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o modal de Extra
/// - Contém os dados do extra
/// - Lista de grupos para select (apenas da empresa logada)
/// - Lista de tamanhos (apenas da empresa logada)
/// </summary>
public class ModalExtraViewModel
{
    /// <summary>
    /// Entidade Extra (nova ou para edição)
    /// </summary>
    public Extra Extra { get; set; } = new();

    /// <summary>
    /// Lista de grupos para o select
    /// </summary>
    public IEnumerable<SelectListItem> ListaGrupos { get; set; } = Enumerable.Empty<SelectListItem>();

    /// <summary>
    /// Lista de tamanhos da empresa
    /// </summary>
    public List<Tamanho> ListaTamanhos { get; set; } = new();
}
