/*
 * Contracting company list page model: search text, nullable active filter, matching companies and
 * the status dropdown options.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class IndexEmpresaContratanteViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }

        public List<EmpresaContratante> Empresas { get; set; } = new();
        public List<SelectListItem> StatusOptions { get; set; } = new();
    }

}
