/*
 * Caches place-autocomplete predictions in a PostgreSQL table, keyed by a query hash and read or
 * written through EF Core. Reads see only active rows and are not tracked. UpsertAsync first tries
 * an insert and, on a unique-key violation (SQLSTATE 23505), loads the stored row and updates it.
 * The touch and deactivate methods run raw parameterized UPDATE statements that bypass the change
 * tracker, and PurgeOldAsync deletes stale rows in one set-based statement.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using System.Data;
using System.Runtime;

namespace ZaldeLia.Dados.Repositorios
{
    public class PlaceAutocompleteCatalogRepository : IPlaceAutocompleteCatalogRepository
    {
        private readonly ZaldeLiaDbContext _db;

        public PlaceAutocompleteCatalogRepository(ZaldeLiaDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns null when no active row has this hash, so a deactivated entry counts as a cache
        /// miss.
        /// </summary>
        public Task<PlaceAutocompleteCatalog?> GetByHashAsync(string queryHash, CancellationToken ct) =>
            _db.PlacesAutocompleteCatalog.AsNoTracking()
                .FirstOrDefaultAsync(x => x.QueryHash == queryHash && x.IsActive, ct);

        public Task<string?> GetJsonByHashAsync(string queryHash, CancellationToken ct) =>
            _db.PlacesAutocompleteCatalog.AsNoTracking()
                .Where(x => x.QueryHash == queryHash && x.IsActive)
                .Select(x => x.PredictionsJson)
                .FirstOrDefaultAsync(ct);

        public async Task UpsertAsync(PlaceAutocompleteCatalog entity, CancellationToken ct)
        {
            // These defaults apply to the insert path: a caller-set creation time is kept, a hit
            // count of 0 becomes 1, and the row is always marked active.
            entity.CreatedAtUtc = entity.CreatedAtUtc == default ? DateTime.UtcNow : entity.CreatedAtUtc;
            entity.LastAccessUtc = DateTime.UtcNow;
            entity.HitCount = entity.HitCount <= 0 ? 1 : entity.HitCount;
            entity.IsActive = true;

            // 1) Tentativa de INSERT direto
            _db.PlacesAutocompleteCatalog.Add(entity);
            // Only a PostgreSQL unique violation is caught, and other save failures propagate to
            // the caller.
            try
            {
                await _db.SaveChangesAsync(ct);
                return; // inseriu
            }
            catch (DbUpdateException ex) when (ex.InnerException is PostgresException pg && pg.SqlState == "23505")
            {
                // 2) Corrida: já existe a chave; seguiremos com UPDATE
                _db.Entry(entity).State = EntityState.Detached;
            }

            // 3) UPDATE (upsert manual)
            var existing = await _db.PlacesAutocompleteCatalog
                .FirstOrDefaultAsync(x => x.QueryHash == entity.QueryHash, ct);

            // The lookup ignores IsActive, so an inactive row with the same hash is reactivated by
            // the update below, because entity.IsActive was set to true earlier.
            if (existing is null)
            {
                // Se "sumiu" por DELETE entre os passos, re-insira
                _db.PlacesAutocompleteCatalog.Add(entity);
                // A second unique violation is swallowed, so the caller's data may not be the
                // version that is stored.
                try { await _db.SaveChangesAsync(ct); }
                catch (DbUpdateException ex) when (ex.InnerException is PostgresException pg && pg.SqlState == "23505")
                {
                    // Outro processo inseriu logo após o DELETE; ignore.
                }
                return;
            }

            // Atualiza campos relevantes
            existing.QueryInput = entity.QueryInput ?? existing.QueryInput;
            // A null field in the incoming entity keeps the stored value rather than clearing it.
            existing.QueryNorm = entity.QueryNorm ?? existing.QueryNorm;
            existing.LocationBucket = entity.LocationBucket ?? existing.LocationBucket;
            existing.PredictionsJson = entity.PredictionsJson ?? existing.PredictionsJson;
            existing.IsActive = entity.IsActive || existing.IsActive;
            existing.LastAccessUtc = DateTime.UtcNow;
            // Counts one more hit on the stored value and ignores entity.HitCount: 5 becomes 6,
            // and a non-positive stored count restarts at 1.
            existing.HitCount = (existing.HitCount <= 0 ? 0 : existing.HitCount) + 1;

            await _db.SaveChangesAsync(ct);
        }

        public async Task TouchByHashAsync(string queryHash, CancellationToken ct)
        {
            // The timestamp comes from the database clock in UTC. COALESCE treats a null count as
            // 0. Rows that are inactive are left unchanged.
            await _db.Database.ExecuteSqlInterpolatedAsync($@"
UPDATE public.places_autocomplete_catalog
SET ""lastaccessutc"" = timezone('utc', now()),
    ""hitcount"" = COALESCE(""hitcount"",0) + 1
WHERE ""queryhash"" = {queryHash} AND ""isactive"" = true;
", ct);
        }

        public async Task TouchByIdAsync(long id, CancellationToken ct)
        {
            await _db.Database.ExecuteSqlInterpolatedAsync($@"
UPDATE public.places_autocomplete_catalog
SET ""lastaccessutc"" = timezone('utc', now()),
    ""hitcount"" = COALESCE(""hitcount"",0) + 1
WHERE ""id"" = {id} AND ""isactive"" = true;
", ct);
        }

        public async Task DeactivateByHashAsync(string queryHash, string? notes, CancellationToken ct)
        {
            // Only active rows match, so repeat calls do not overwrite notes on rows that are
            // already deactivated.
            await _db.Database.ExecuteSqlInterpolatedAsync($@"
UPDATE public.places_autocomplete_catalog
SET ""isactive"" = false,
    ""notes"" = {notes}
WHERE ""queryhash"" = {queryHash} AND ""isactive"" = true;
", ct);
        }

        /// <summary>
        /// Rows never accessed fall back to CreatedAtUtc. Both active and inactive rows are
        /// deleted, and the method returns the number of rows removed.
        /// </summary>
        public async Task<int> PurgeOldAsync(DateTime olderThanUtc, CancellationToken ct)
        {
            // Ex.: remove entradas não acessadas há muito tempo
            return await _db.PlacesAutocompleteCatalog
                .Where(x => (x.LastAccessUtc ?? x.CreatedAtUtc) < olderThanUtc)
                .ExecuteDeleteAsync(ct);
        }
    }
}
