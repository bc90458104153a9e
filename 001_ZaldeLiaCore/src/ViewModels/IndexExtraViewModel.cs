/*
 * Extras list page model: search text, optional status and extra-group filters, the extras found
 * and both dropdown option lists.
 */
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeLia.Core.ViewModels
{
    public class IndexExtraViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }
        public int? GrupoId { get; set; }

        /// <summary>
        /// Starts as an empty sequence, so the view can enumerate it before any query runs.
        /// </summary>
        public IEnumerable<Extra> Extras { get; set; }
            = Enumerable.Empty<Extra>();

        public List<SelectListItem> StatusOptions { get; set; } = new();
        public List<SelectListItem> GrupoExtraOptions { get; set; }
            = new();
    }

}
