/*
 * Form model linking a size to divisions: a usage-type select list, the divisions for the chosen
 * usage type, and the ids of the divisions that are checked.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class TamanhoDivisaoViewModel
    {
        public int IdTamanho { get; set; }
        public int IdTipoUso { get; set; }

        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ListaTipoUso { get; set; }
            = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();

        public List<ZaldeLia.Entidades.Produto.Divisao> DivisoesPorTipoUso { get; set; }
            = new List<ZaldeLia.Entidades.Produto.Divisao>();

        public List<int> DivisoesSelecionadas { get; set; }
            = new List<int>();
    }
}
