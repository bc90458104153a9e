/*
 * Holds the size-list filters, the status options and the resulting TamanhoViewModel rows.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class IndexTamanhoViewModel
{
    // Filtros
    public string? Pesquisar { get; set; }
    /// <summary>
    /// Held as text rather than bool, so it matches the option Values "true" or "false" directly.
    /// </summary>
    public string? Status { get; set; }

    // Opções de filtro
    public List<SelectListItem> StatusOptions { get; set; } = new()
    {
        new SelectListItem { Text = "Ativo",   Value = "true" },
        new SelectListItem { Text = "Inativo", Value = "false" }
    };

    // Resultado
    public List<TamanhoViewModel> Tamanhos { get; set; } = new();
}
