/*
 * Carries the user modal's Usuario, whether an admin is logged in, and the company and user-type
 * select options.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class ModalUsuarioViewModel
{
    public bool EhAdminLogado { get; set; }

    public Usuario Usuario { get; set; } = new Usuario();

    public List<SelectListItem> EmpresasOptions { get; set; } = new();
    public List<SelectListItem> TiposOptions { get; set; } = new();
}
