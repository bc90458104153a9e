/*
 * Form data for an order's fulfilment step: a delivery type that defaults to "entrega", an
 * optional table id with its select options, free-text address fields, and a place id with
 * coordinates.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels.EditarPedidoVM
{
    public class EditarPedidoEnderecoViewModel
    {
        public int Id { get; set; }

        public string TipoEntrega { get; set; } = "entrega";

        public int? IdMesa { get; set; }
        public List<SelectListItem> Mesas { get; set; } = new();

        public string? CepEntrega { get; set; }
        public string? EnderecoEntrega { get; set; }
        public string? NumeroEntrega { get; set; }
        public string? BairroEntrega { get; set; }
        public string? ComplementoEntrega { get; set; }
        public string? CidadeEntrega { get; set; }
        public string? UfEntrega { get; set; }

        public string? PlaceId { get; set; }
        /// <summary>
        /// Nullable, so an address without coordinates stays empty rather than reading as 0,0.
        /// </summary>
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }

        public List<SelectListItem> TiposEntrega { get; set; } = new();
    }
}
