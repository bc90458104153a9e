/*
 * Copies Place details into the address modal's canonical fields and marks the address verified; a
 * blank number or neighborhood becomes null, and the coordinates are cast to decimal.
 */
using ZaldeLia.Core.ViewModels; // ModalPedidoEnderecoViewModel
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.Helpers.EnderecoHelper
{
    public static class EnderecoCanonico
    {
        public static void PreencherCanonicoDePlace(ModalPedidoEnderecoViewModel vm, PlaceDetailsCatalog d)
        {
            vm.EnderecoCanonico = d.Route;
            vm.NumeroCanonico = string.IsNullOrWhiteSpace(d.StreetNumber) ? null : d.StreetNumber;
            // Neighborhood wins over Sublocality whenever it is non-null, so an empty Neighborhood
            // yields null rather than the Sublocality.
            vm.BairroCanonico = string.IsNullOrWhiteSpace(d.Neighborhood ?? d.Sublocality) ? null : (d.Neighborhood ?? d.Sublocality);
            vm.Latitude = d.Lat.HasValue ? (decimal)d.Lat.Value : (decimal?)null;
            vm.Longitude = d.Lng.HasValue ? (decimal)d.Lng.Value : (decimal?)null;
            vm.Provider = d.Source;
            vm.IsVerified = true;
        }
    }
}
