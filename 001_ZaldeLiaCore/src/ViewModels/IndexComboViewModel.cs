/*
 * Combo list page model: search text, a nullable active filter with its options, the combos found,
 * and availability status per int key.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class IndexComboViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }
        /// <summary>
        /// Prefilled with Ativos and Inativos whose values true and false bind into the nullable
        /// Status.
        /// </summary>
        public List<SelectListItem> StatusOptions { get; set; } = new()
        {
            new SelectListItem("Ativos", "true"),
            new SelectListItem("Inativos", "false"),
        };

        public List<Combo> Combos { get; set; } = new();
        public Dictionary<int, ComboDisponibilidadeStatusViewModel> DisponibilidadeStatus { get; set; } = new();
    }
}
