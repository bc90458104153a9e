/*
 * Stores and looks up geocoded address records in the PlacesDetailsCatalog table through an EF
 * Core context on PostgreSQL, keyed by PlaceId or by an AddressKey built from normalized address
 * parts. UpsertAsync inserts first and, on a unique-key conflict, merges into the row already
 * stored; the Touch methods bump access time and hit count. The search methods read mostly active
 * or verified rows and rank them by recency and hits. Every method shares the one injected
 * context, so rows loaded with tracking stay in its change tracker until it is disposed.
 */
using ZaldeLia.Core.Helpers.EnderecoHelper;
using ZaldeLia.Core.Util;
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios;

public class PlaceDetailsCatalogRepository : IPlaceDetailsCatalogRepository
{
    /// <summary>
    /// Shared by every method; tracked reads in UpsertAsync and the Touch methods depend on this
    /// same instance for their later SaveChangesAsync.
    /// </summary>
    private readonly ZaldeLiaDbContext _db;

    public PlaceDetailsCatalogRepository(ZaldeLiaDbContext db) => _db = db;

    /// <summary>
    /// Read-only lookup by exact PlaceId; a matching row with IsActive false yields null, the same
    /// as no row.
    /// </summary>
    public Task<PlaceDetailsCatalog?> GetByPlaceIdAsync(string placeId, CancellationToken ct)
        => _db.PlacesDetailsCatalog
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.PlaceId == placeId && x.IsActive, ct);

    /// <summary>
    /// Same as GetByPlaceIdAsync but keyed on the exact AddressKey string.
    /// </summary>
    public Task<PlaceDetailsCatalog?> GetByAddressKeyAsync(string addressKey, CancellationToken ct)
        => _db.PlacesDetailsCatalog
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.AddressKey == addressKey && x.IsActive, ct);

    /// <summary>
    /// Insert-then-merge upsert: it tries a plain insert first and only queries for an existing row
    /// when PostgreSQL reports a unique violation.
    /// </summary>
    public async Task UpsertAsync(PlaceDetailsCatalog entity, CancellationToken ct)
    {
        // CepDigits and AddressKey are filled before the insert so the unique checks and the later
        // conflict lookup see the same key the row will carry.
        entity.CepDigits ??= Texto.DigitsOnly(entity.PostalCode);

        if (string.IsNullOrWhiteSpace(entity.AddressKey))
        {
            entity.AddressKey = EnderecoNormalize.BuildAddressKey(
                entity.CepDigits,
                entity.State,
                entity.City,
                entity.Neighborhood ?? entity.Sublocality,
                entity.Route,
                entity.StreetNumber
            );
        }

        // endereços do app (CACHE) sempre viram aprovados
        if (!string.IsNullOrWhiteSpace(entity.Source) &&
            entity.Source.Equals("CACHE", StringComparison.OrdinalIgnoreCase))
        {
            entity.IsActive = true;
            entity.IsVerified = true;
        }

        // A new row keeps a caller-set creation time; HitCount starts at least at 1, so 0 or -2
        // becomes 1 and 4 stays 4. IsActive is forced true for every source, not only CACHE.
        entity.CreatedAtUtc = entity.CreatedAtUtc == default ? DateTime.UtcNow : entity.CreatedAtUtc;
        entity.LastAccessUtc = DateTime.UtcNow;
        entity.HitCount = entity.HitCount <= 0 ? 1 : entity.HitCount;
        entity.IsActive = true;

        _db.PlacesDetailsCatalog.Add(entity);

        try
        {
            // SqlState 23505 is PostgreSQL's unique_violation; any other database error propagates
            // to the caller.
            await _db.SaveChangesAsync(ct);
            return;
        }
        catch (DbUpdateException ex) when (ex.InnerException is Npgsql.PostgresException { SqlState: "23505" })
        {
            // Detaching drops the failed Added entry so later SaveChangesAsync calls on the shared
            // context do not retry the same insert.
            _db.Entry(entity).State = EntityState.Detached;
        }

        PlaceDetailsCatalog? existing = null;

        if (!string.IsNullOrWhiteSpace(entity.PlaceId))
        {
            // These lookups are tracked and ignore IsActive, so an inactive row holding the same
            // PlaceId or AddressKey is found and revived below. PlaceId is tried before
            // AddressKey.
            existing = await _db.PlacesDetailsCatalog
                .FirstOrDefaultAsync(x => x.PlaceId == entity.PlaceId, ct);
        }

        if (existing is null && !string.IsNullOrWhiteSpace(entity.AddressKey))
        {
            existing = await _db.PlacesDetailsCatalog
                .FirstOrDefaultAsync(x => x.AddressKey == entity.AddressKey, ct);
        }

        if (existing is null)
        {
            // The conflict came from a row neither key found. The entity is re-added, and a second
            // unique violation is swallowed, so the call returns without error and without a
            // merged row.
            _db.PlacesDetailsCatalog.Add(entity);
            try
            {
                await _db.SaveChangesAsync(ct);
            }
            catch (DbUpdateException ex2) when (ex2.InnerException is Npgsql.PostgresException { SqlState: "23505" })
            {
            }

            return;
        }

        // Merge rule: a non-null incoming value wins, a null keeps the stored one. Lat and Lng are
        // the exception and are always overwritten.
        existing.FormattedAddress = entity.FormattedAddress ?? existing.FormattedAddress;
        existing.Lat = entity.Lat;
        existing.Lng = entity.Lng;
        existing.Route = entity.Route ?? existing.Route;
        existing.StreetNumber = entity.StreetNumber ?? existing.StreetNumber;
        existing.Neighborhood = entity.Neighborhood ?? existing.Neighborhood;
        existing.Sublocality = entity.Sublocality ?? existing.Sublocality;
        existing.City = entity.City ?? existing.City;
        existing.State = entity.State ?? existing.State;
        existing.Country = entity.Country ?? existing.Country;
        existing.PostalCode = entity.PostalCode ?? existing.PostalCode;
        existing.CepDigits = entity.CepDigits ?? existing.CepDigits;
        existing.AddressKey = entity.AddressKey ?? existing.AddressKey;

        if (!string.IsNullOrWhiteSpace(entity.PlaceId))
            existing.PlaceId = entity.PlaceId;

        existing.Source = entity.Source ?? existing.Source;
        // Verification only ever turns on here. A stored true stays true even when the incoming
        // entity is unverified.
        existing.IsVerified = entity.IsVerified || existing.IsVerified;
        existing.Confidence = entity.Confidence ?? existing.Confidence;
        existing.RawJson = entity.RawJson ?? existing.RawJson;

        existing.IsActive = true;
        existing.LastAccessUtc = DateTime.UtcNow;
        // Non-positive counts restart from zero, so -3 becomes 1 and 5 becomes 6.
        existing.HitCount = (existing.HitCount <= 0 ? 0 : existing.HitCount) + 1;


        await _db.SaveChangesAsync(ct);
    }

    /// <summary>
    /// Counts one access for the row with this exact PlaceId. It does not filter on IsActive, and
    /// an unknown id returns without error.
    /// </summary>
    public async Task TouchAsync(string placeId, CancellationToken ct)
    {
        var entity = await _db.PlacesDetailsCatalog.FirstOrDefaultAsync(x => x.PlaceId == placeId, ct);
        if (entity is null) return;

        entity.LastAccessUtc = DateTime.UtcNow;
        entity.HitCount = (entity.HitCount <= 0 ? 0 : entity.HitCount) + 1;
        await _db.SaveChangesAsync(ct);
    }

    /// <summary>
    /// The argument is tried as an AddressKey first and then as a PlaceId, so callers holding
    /// either identifier can use this one method. A blank argument returns with no query.
    /// </summary>
    public async Task TouchByAddressKeyAsync(string addressKey, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(addressKey))
            return;

        var entity = await _db.PlacesDetailsCatalog
            .FirstOrDefaultAsync(x => x.AddressKey == addressKey, ct);

        if (entity is null)
        {
            entity = await _db.PlacesDetailsCatalog
                .FirstOrDefaultAsync(x => x.PlaceId == addressKey, ct);
        }

        if (entity is null)
            return;

        entity.LastAccessUtc = DateTime.UtcNow;
        entity.HitCount = (entity.HitCount <= 0 ? 0 : entity.HitCount) + 1;

        await _db.SaveChangesAsync(ct);
    }

    /// <summary>
    /// Two-stage search. An exact AddressKey match is tried first, then a broad SQL prefilter
    /// narrowed by strict checks in memory. Returns the most recently accessed match or null.
    /// </summary>
    public async Task<PlaceDetailsCatalog?> SearchByComponentsAsync(
        string? route,
        string? streetNumber,
        string? city,
        string? state,
        string? postalDigits,
        CancellationToken ct)
    {
        var cepDigits = string.IsNullOrWhiteSpace(postalDigits)
            ? null
            : Texto.DigitsOnly(postalDigits);

        // The neighborhood argument is passed as null here, unlike UpsertAsync, which passes
        // Neighborhood or Sublocality.
        var addrKeyIn = EnderecoNormalize.BuildAddressKey(
            cepDigits,
            state,
            city,
            null,
            route,
            streetNumber
        );

        if (!string.IsNullOrWhiteSpace(addrKeyIn))
        {
            // LastAccessUtc falls back to CreatedAtUtc for ordering, so never-touched rows still
            // rank by insertion time.
            var fast = await _db.PlacesDetailsCatalog
                .AsNoTracking()
                .Where(p => p.IsActive && p.AddressKey == addrKeyIn)
                .OrderByDescending(p => p.LastAccessUtc ?? p.CreatedAtUtc)
                .FirstOrDefaultAsync(ct);

            if (fast is not null) return fast;
        }

        // fallback antigo
        var targetRouteKey = EnderecoNormalize.StreetKey(route);
        var targetNum = string.IsNullOrWhiteSpace(streetNumber) ? "" : Texto.DigitsOnly(streetNumber);
        var targetCepDigits = string.IsNullOrWhiteSpace(postalDigits) ? "" : Texto.DigitsOnly(postalDigits);

        // SQL filters use loose ILIKE substring or Contains matches to keep the candidate set
        // small. Exactness is enforced only in the in-memory pass below.
        IQueryable<PlaceDetailsCatalog> q = _db.PlacesDetailsCatalog
            .AsNoTracking()
            .Where(p => p.IsActive);

        if (!string.IsNullOrWhiteSpace(city))
        {
            var cityPat = $"%{city.Trim()}%";
            q = q.Where(p => p.City != null && EF.Functions.ILike(p.City, cityPat));
        }

        if (!string.IsNullOrWhiteSpace(route))
        {
            var routePat = $"%{route.Trim()}%";
            q = q.Where(p => p.Route != null && EF.Functions.ILike(p.Route, routePat));
        }

        if (!string.IsNullOrWhiteSpace(targetCepDigits))
        {
            // The SQL match is a substring check on CepDigits or on PostalCode with hyphens
            // removed. Exact equality is checked later.
            q = q.Where(p =>
                (p.CepDigits != null && p.CepDigits.Contains(targetCepDigits)) ||
                (p.PostalCode != null && p.PostalCode.Replace("-", "").Contains(targetCepDigits))
            );
        }

        if (!string.IsNullOrWhiteSpace(targetNum))
        {
            q = q.Where(p => p.StreetNumber != null && p.StreetNumber.Contains(targetNum));
        }

        // Only the 300 most recent candidates are read. A true match older than those is not
        // returned.
        var candidates = await q
            .OrderByDescending(p => p.LastAccessUtc ?? p.CreatedAtUtc)
            .Take(300)
            .ToListAsync(ct);

        if (candidates.Count == 0) return null;

        // State, city, number and CEP must match exactly after normalization. A number target of
        // 12 passes 112 in SQL but fails here.
        return candidates
            .Where(p => EnderecoNormalize.UfIgual(p.State, state))
            .Where(p => EnderecoNormalize.EqNorm(p.City, city))
            .Where(p => string.IsNullOrWhiteSpace(targetNum) || Texto.DigitsOnly(p.StreetNumber) == targetNum)
            .Where(p =>
            {
                if (string.IsNullOrWhiteSpace(targetRouteKey)) return true;
                var rk = EnderecoNormalize.StreetKey(p.Route);
                // Route keys match when either one contains the other, so a shorter or longer
                // street name still matches. An empty stored key is contained in any target.
                return rk.Contains(targetRouteKey) || targetRouteKey.Contains(rk);
            })
            .Where(p =>
            {
                if (string.IsNullOrWhiteSpace(targetCepDigits)) return true;
                var cepDb = !string.IsNullOrWhiteSpace(p.CepDigits) ? p.CepDigits : Texto.DigitsOnly(p.PostalCode);
                return string.Equals(cepDb, targetCepDigits, StringComparison.Ordinal);
            })
            .OrderByDescending(p => p.LastAccessUtc ?? p.CreatedAtUtc)
            .FirstOrDefault();
    }

    /// <summary>
    /// Free-text search over approved rows (active and IsVerified). Null columns are compared as
    /// empty strings, so an empty texto yields the pattern %% and returns any approved row, up to
    /// take. Percent or underscore in the input act as ILIKE wildcards.
    /// </summary>
    public async Task<IReadOnlyList<PlaceDetailsCatalog>> SearchApprovedByTextAsync(
             string texto,
             double? lat,
             double? lng,
             int take,
             CancellationToken ct)
    {
        var pat = $"%{texto}%";

        return await _db.PlacesDetailsCatalog
            .Where(p => p.IsActive && p.IsVerified == true)
            .Where(p =>
                EF.Functions.ILike(p.FormattedAddress ?? "", pat) ||
                EF.Functions.ILike(p.Route ?? "", pat) ||
                EF.Functions.ILike(p.Neighborhood ?? "", pat) ||
                EF.Functions.ILike(p.City ?? "", pat) ||
                EF.Functions.ILike(p.State ?? "", pat) ||
                EF.Functions.ILike(p.PostalCode ?? p.CepDigits ?? "", pat)
            )
            .OrderByDescending(p => p.LastAccessUtc)
            .ThenByDescending(p => p.HitCount)
            .Take(take)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Groups approved rows whose Route contains streetLike by Route, City and State. It ranks the
    /// groups by newest access, then total hits, then route name, and take limits groups rather
    /// than rows.
    /// </summary>
    public async Task<IReadOnlyList<ZaldeLia.Core.DTOs.ApprovedRouteGroup>> ListApprovedRoutesAsync(
        string streetLike,
        int take,
        CancellationToken ct)
    {
        var pat = $"%{streetLike}%";

        var baseQ = _db.PlacesDetailsCatalog
            .Where(p => p.IsActive && p.IsVerified == true)
            .Where(p => EF.Functions.ILike(p.Route ?? "", pat));

        var grouped = baseQ
            .GroupBy(p => new { p.Route, p.City, p.State })
            .Select(g => new
            {
                g.Key.Route,
                g.Key.City,
                g.Key.State,
                last = g.Max(x => x.LastAccessUtc),
                hits = g.Sum(x => x.HitCount)
            })
            .OrderByDescending(x => x.last)
            .ThenByDescending(x => x.hits)
            .ThenBy(x => x.Route)
            .Take(take);

        var rows = await grouped.ToListAsync(ct);

        // The ranking aggregates are used only for ordering and are dropped from the returned
        // DTOs.
        return rows.Select(r => new ZaldeLia.Core.DTOs.ApprovedRouteGroup(r.Route, r.City, r.State)).ToList();
    }

    /// <summary>
    /// The street is matched anywhere in Route, but the number only as a prefix: 12 matches 12, 120
    /// and 12A, not 112.
    /// </summary>
    public async Task<IReadOnlyList<PlaceDetailsCatalog>> SearchApprovedByStreetNumberAsync(
        string streetLike,
        string number,
        int take,
        CancellationToken ct)
    {
        var patStreet = $"%{streetLike}%";
        var patNum = $"{number}%";

        return await _db.PlacesDetailsCatalog
            .Where(p => p.IsActive && p.IsVerified == true)
            .Where(p => EF.Functions.ILike(p.Route ?? "", patStreet))
            .Where(p => EF.Functions.ILike(p.StreetNumber ?? "", patNum))
            .OrderByDescending(p => p.LastAccessUtc)
            .ThenByDescending(p => p.HitCount)
            .ThenBy(p => p.Route)
            .Take(take)
            .ToListAsync(ct);
    }

    // Wrapper em PT-BR pra manter consistência nos services novos
    public Task<IReadOnlyList<ZaldeLia.Core.DTOs.ApprovedRouteGroup>> ListarRotasAprovadasAsync(
        string streetLike,
        int take,
        CancellationToken ct)
        => ListApprovedRoutesAsync(streetLike, take, ct);

    /// <summary>
    /// Runs the same query as SearchApprovedByStreetNumberAsync, with its prefix rule for the
    /// number and its ordering.
    /// </summary>
    public async Task<IReadOnlyList<PlaceDetailsCatalog>> BuscarAprovadosPorRuaNumeroAsync(
        string streetLike,
        string number,
        int take,
        CancellationToken ct)
    {
        var patStreet = $"%{streetLike}%";
        var patNum = $"{number}%";

        return await _db.PlacesDetailsCatalog
            .Where(p => p.IsActive && p.IsVerified == true)
            .Where(p => EF.Functions.ILike(p.Route ?? "", patStreet))
            .Where(p => EF.Functions.ILike(p.StreetNumber ?? "", patNum))
            .OrderByDescending(p => p.LastAccessUtc)
            .ThenByDescending(p => p.HitCount)
            .ThenBy(p => p.Route)
            .Take(take)
            .ToListAsync(ct);
    }
}
