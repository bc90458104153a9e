/*
 * List page model for version records with search text, a channel filter and a fixed channel
 * select list. Its first option carries an empty value, and the others use the prod, hml and dev
 * codes that VersaoProdEditVM.Canal accepts.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Core.ViewModels.VersaoProdVM
{
    public class VersaoProdIndexVM
    {
        public string? Pesquisar { get; set; }
        public string? Canal { get; set; }

        public List<VersaoProd> Itens { get; set; } = new();

        public IEnumerable<SelectListItem> Canais { get; set; } =
            new List<SelectListItem>
            {
                new("Todos", ""),
                new("Estável", "prod"),
                new("Homologação", "hml"),
                new("Dev", "dev"),
            };
    }
}
