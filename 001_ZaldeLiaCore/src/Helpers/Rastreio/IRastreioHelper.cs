using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.Helpers.Rastreio
{
    public interface IRastreioHelper
    {
        /// <summary>
        /// Each geocoding provider returns null when it yields no result, leaving callers free to
        /// try another provider.
        /// </summary>
        Task<AddressResultDTO?> GeocodeHereAsync(AddressRequestDTO req, CancellationToken ct);
        Task<AddressResultDTO?> GeocodeGoogleAsync(AddressRequestDTO req, CancellationToken ct);
        Task<AddressResultDTO?> GeocodeOrsAsync(AddressRequestDTO req, CancellationToken ct);
        Task<DistanceResultDTO?> DistanceHereAsync(AddressResultDTO origin, AddressResultDTO destination, string mode, CancellationToken ct);
        Task<DistanceResultDTO?> DistanceGoogleAsync(AddressResultDTO origin, AddressResultDTO destination, string mode, CancellationToken ct);
        /// <summary>
        /// When no route is found the result still comes back, with Best null and the exchange
        /// kept; null only when a point is missing or has neither a PlaceId nor coordinates.
        /// </summary>
        Task<GoogleRouteResultDTO?> DistanceGoogleRoutesAsync(AddressResultDTO origin, AddressResultDTO destination, string mode, CancellationToken ct);
        Task<DistanceResultDTO?> DistanceOrsAsync(AddressResultDTO origin, AddressResultDTO destination, string mode, CancellationToken ct);

        /// <summary>
        /// Parameter name shows the postal code is passed as digits only.
        /// </summary>
        Task<CepLookupDTO?> LookupCepAsync(string cepDigits, CancellationToken ct);
        /// <summary>
        /// Reverse lookups take raw coordinates and return the same address shape as forward
        /// geocoding.
        /// </summary>
        Task<AddressResultDTO?> ReverseGeocodeGoogleAsync(double lat, double lng, CancellationToken ct);
        Task<AddressResultDTO?> ReverseGeocodeHereAsync(double lat, double lng, CancellationToken ct);
        Task<AddressResultDTO?> ReverseGeocodeOrsAsync(double lat, double lng, CancellationToken ct);
    }
}
