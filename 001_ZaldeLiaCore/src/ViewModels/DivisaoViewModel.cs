/*
 * Form model for choosing divisions for a group: a type-of-use dropdown, the divisions of the
 * selected type, and the ids the user ticked, posted back as a list of ints.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class DivisaoViewModel
    {
      
        public int IdGrupo { get; set; }
        public int IdTipoUso { get; set; }

        public IEnumerable<SelectListItem> ListaTipoUso { get; set; }
            = new List<SelectListItem>();

        public IEnumerable<Divisao> DivisoesPorTipoUso { get; set; }
          = new List<Divisao>();

        public List<int> DivisoesSelecionadas { get; set; }
            = new();

    }
}
