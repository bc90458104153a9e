/*
 * Supplies the product modal with the product being edited, its size list and the group options.
 */
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

public class ModalProdutoViewModel
{
    public List<Tamanho>? ListaTamanhos { get; set; }
    public Produto Produto { get; set; } = new Produto();
    public IEnumerable<SelectListItem> ListaGrupos { get; set; } = Enumerable.Empty<SelectListItem>();
    /// <summary>
    /// Each new instance builds the same two limit-type options, and their Value strings "1" and
    /// "2" are what a posted select sends back.
    /// </summary>
    public IEnumerable<SelectListItem> ListarTipoLimites { get; set; } = new List<SelectListItem>()
    {
        new SelectListItem
        {
            Value = "1",
            Text = "Sem Limite"
        },
        new SelectListItem
        {
            Value = "2",
            Text = "Limite Diário"
        }
    };
}
