/*
 * Contract for address lookups per company: place autocomplete with an optional session token and
 * coordinates, and place details by place id.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.DTOs.RastreioAPI.Response;

namespace ZaldeLia.Negocio.Interface
{

    public interface IRastreioApiService
    {
        Task<PlacesAutocompleteResponse> AutocompleteAsync(
            string input,
            int empresaId,
            string? sessionToken = null,
            double? lat = null,
            double? lng = null,
            CancellationToken ct = default);

        Task<PlacesDetailsResponse> DetailsAsync(
            string placeId,
            int empresaId,
            string? sessionToken = null,
            CancellationToken ct = default);

        /// <summary>
        /// Distance between two coordinate pairs, taking no company id; mode defaults to driving.
        /// </summary>
        Task<DistanceResponse> DistanceByCoordsAsync(
            double fromLat, double fromLng,
            double toLat, double toLng,
            string mode = "driving",
            CancellationToken ct = default);
    }
}
