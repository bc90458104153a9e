/*
 * Holds the user-list filters, the matching users, and fixed Status and Tipo option lists that the
 * view renders as selects.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class IndexUsuarioViewModel
{
    public string? Pesquisar { get; set; }
    public bool? Status { get; set; }
    public int? Tipo { get; set; }

    public List<Entidades.Empresa.Usuario> Usuarios { get; set; } = new();

    public List<SelectListItem> StatusOptions { get; set; } = new()
    {
        new SelectListItem { Value = "true", Text = "✅ Ativos" },
        new SelectListItem { Value = "false", Text = "⛔ Inativos" },
    };

    /// <summary>
    /// Values "1" to "5" are strings that model binding converts into the int? Tipo; an empty value
    /// leaves Tipo null.
    /// </summary>
    public List<SelectListItem> TipoOptions { get; set; } = new()
    {
        new SelectListItem { Value = "1", Text = "👨‍🍳 Garçom" },
        new SelectListItem { Value = "2", Text = "🏢 Empresa" },
        new SelectListItem { Value = "3", Text = "🛠️ Administrador" },
        new SelectListItem { Value = "4", Text = "🛵 Entregador" },
        new SelectListItem { Value = "5", Text = "🧾 Operador" }
    };
}
