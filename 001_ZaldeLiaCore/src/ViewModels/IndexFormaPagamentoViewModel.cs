/*
 * Payment method list page model with search, status filter, options and methods, plus a modal for
 * one method.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class IndexFormaPagamentoViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }

        public List<SelectListItem> StatusOptions { get; set; } = new();
        public IEnumerable<FormaPagamento> Formas { get; set; }
            = new List<FormaPagamento>();
    }

    /// <summary>
    /// Forma starts as a new instance, so an empty modal has an object to bind.
    /// </summary>
    public class ModalFormaPagamentoViewModel
    {
        public FormaPagamento Forma { get; set; } = new();
    }
}
