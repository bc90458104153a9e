/*
 * Declares a place autocomplete catalog keyed by query hash. It can fetch the entity or only its
 * JSON, upsert, touch by hash or id, deactivate with optional notes, and purge by a UTC cutoff.
 */
using ZaldeLia.Entidades.Rastreio;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios;

public interface IPlaceAutocompleteCatalogRepository
{
    Task<PlaceAutocompleteCatalog?> GetByHashAsync(string queryHash, CancellationToken ct);
    Task<string?> GetJsonByHashAsync(string queryHash, CancellationToken ct);
    Task UpsertAsync(PlaceAutocompleteCatalog entity, CancellationToken ct);
    Task TouchByHashAsync(string queryHash, CancellationToken ct);
    Task TouchByIdAsync(long id, CancellationToken ct);
    Task DeactivateByHashAsync(string queryHash, string? notes, CancellationToken ct);
    Task<int> PurgeOldAsync(DateTime olderThanUtc, CancellationToken ct);
}
