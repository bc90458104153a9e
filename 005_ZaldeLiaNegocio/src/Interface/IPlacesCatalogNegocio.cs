/*
 * Contract for a stored catalog of place lookups. Autocomplete results are kept by query hash, and
 * place details by place id or address key. It also searches approved entries by components,
 * route, street and number, or free text with optional coordinates.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPlacesCatalogNegocio
    {
        // AUTOCOMPLETE CACHE
        Task<PlaceAutocompleteCatalog?> ObterAutocompletePorHashAsync(string queryHash, CancellationToken ct);
        Task PersistirAutocompleteAsync(PlaceAutocompleteCatalog entity, CancellationToken ct);
        /// <summary>
        /// Touch methods take only the key of an existing entry, while the Persistir methods take a
        /// whole entity.
        /// </summary>
        Task TouchAutocompleteAsync(long id, CancellationToken ct);

        // DETALHES CACHE
        Task<PlaceDetailsCatalog?> ObterDetalhesPorPlaceIdAsync(string placeId, CancellationToken ct);
        /// <summary>
        /// Looks up details by an address key instead of the place id; TouchDetalhesPorChaveAsync
        /// is its touch counterpart.
        /// </summary>
        Task<PlaceDetailsCatalog?> ObterDetalhesPorChaveAsync(string addressKey, CancellationToken ct);
        Task PersistirDetalhesAsync(PlaceDetailsCatalog entity, CancellationToken ct);
        Task TouchDetalhesAsync(string placeId, CancellationToken ct);
        Task TouchDetalhesPorChaveAsync(string addressKey, CancellationToken ct);

        // BUSCA ROBUSTA POR COMPONENTES
        Task<PlaceDetailsCatalog?> BuscarPorComponentesAsync(
            string? route,
            string? streetNumber,
            string? city,
            string? state,
            string? postalDigits,
            CancellationToken ct);

        Task<IReadOnlyList<ApprovedRouteGroup>> ListarRotasAprovadasAsync(string streetLike, int take, CancellationToken ct);

        Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosPorTextoAsync(string texto, double? lat, double? lng, int take, CancellationToken ct);
        
        Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosPorRuaNumeroAsync(
        string streetLike, string number, int take, CancellationToken ct);

        /// <summary>
        /// The Elegiveis variants add an empresaId to the street-number and text searches; the
        /// plain variants take no company.
        /// </summary>
        Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosElegiveisPorRuaNumeroAsync(
            string streetLike, string number, int empresaId, int take, CancellationToken ct);

        Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosElegiveisPorTextoAsync(
            string texto, double? lat, double? lng, int empresaId, int take, CancellationToken ct);
    }
}
