using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

// ViewModel expandido para cobrir base + botões + blocos + fontes
public class ModalTemplateComprovanteViewModel
{
    /// <summary>
    /// Decides whether the view offers the company selector in EmpresasOptions.
    /// </summary>
    public bool EhAdminLogado { get; set; }

    // entidade que a View utiliza
    public EmpresaTemplateComprovante Template { get; set; } = new();

    // combos
    public List<SelectListItem> EmpresasOptions { get; set; } = new();
    public List<SelectListItem> LarguraOptions { get; set; } = new();
    public List<FontOptionVm> FontesDisponiveis { get; set; } = new();

    // opcional: CSS base/legado via model
    public string? FontesCss { get; set; }
}
