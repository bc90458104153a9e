using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para tela de listagem e filtros de mesas
/// </summary>
public class IndexMesaViewModel
{
    // Filtros enviados via query string
    public string? Pesquisar { get; set; }

    /// <summary>
    /// null = Todas, true = Ativas, false = Inativas
    /// </summary>
    public bool? Status { get; set; }

    // Dados exibidos na tela
    public List<Mesa> Mesas { get; set; } = new();

    // Options do select de status
    public List<SelectListItem> StatusOptions { get; set; } = new()
    {
        new SelectListItem { Text = "Ativas",   Value = "true" },
        new SelectListItem { Text = "Inativas", Value = "false" }
    };
}
