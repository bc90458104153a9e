/*
 * Declares async place lookups (autocomplete suggestions, details by place id, and coordinates by
 * CEP), each returned with a status or a success flag.
 */
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.Helpers.Rastreio
{
    public interface IGooglePlacesHelper
    {
        /// <summary>
        /// Nullable lat and lng let callers omit a position.
        /// </summary>
        Task<(string status, object[] results)> AutocompleteApiAsync(
            string input, string sessionToken,
            double? lat, double? lng, CancellationToken ct);

        Task<(string status, PlaceDetailsCatalog catalog)> DetailsApiAsync(
            string placeId, string sessionToken, CancellationToken ct);

        Task<(bool ok, double lat, double lng)> GeoByCepAsync(
            string cep, CancellationToken ct);
    }
}
