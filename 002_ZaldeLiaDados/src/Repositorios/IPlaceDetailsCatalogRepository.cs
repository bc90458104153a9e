/*
 * Declares a place details catalog that can be reached by place id or by address key. It offers
 * upsert, touch, search by address components, and searches over approved entries.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Rastreio;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios;

public interface IPlaceDetailsCatalogRepository
{
    Task<PlaceDetailsCatalog?> GetByPlaceIdAsync(string placeId, CancellationToken ct);
    Task<PlaceDetailsCatalog?> GetByAddressKeyAsync(string addressKey, CancellationToken ct);
    Task UpsertAsync(PlaceDetailsCatalog entity, CancellationToken ct);
    Task TouchAsync(string placeId, CancellationToken ct);
    Task TouchByAddressKeyAsync(string addressKey, CancellationToken ct);
    /// <summary>
    /// Every address component is nullable.
    /// </summary>
    Task<PlaceDetailsCatalog?> SearchByComponentsAsync(string? route, string? streetNumber, string? city, string? state, string? postalDigits, CancellationToken ct);
    /// <summary>
    /// Latitude and longitude are nullable, unlike the search text and take, which are required.
    /// </summary>
    Task<IReadOnlyList<PlaceDetailsCatalog>> SearchApprovedByTextAsync(string texto, double? lat, double? lng, int take, CancellationToken ct);
    /// <summary>
    /// Returns ApprovedRouteGroup items rather than catalog entities.
    /// </summary>
    Task<IReadOnlyList<ApprovedRouteGroup>> ListarRotasAprovadasAsync(string streetLike, int take, CancellationToken ct);
    Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosPorRuaNumeroAsync(string streetLike, string number, int take, CancellationToken ct);
}
