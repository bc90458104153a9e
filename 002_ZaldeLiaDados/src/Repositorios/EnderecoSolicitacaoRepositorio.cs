/*
 * Queries address requests with company scoping and copies a request's resolved address into the
 * address cache. The read methods take empresaCallerId and canSeeAll; when canSeeAll is false,
 * every read is limited to that company. UpsertCacheFromSolicitacaoAsync only changes tracked
 * entities. Nothing reaches the database until SaveAsync is called on the same instance, so a
 * request loaded by GetByIdAsync with asNoTracking false can be edited and committed together with
 * the cache row.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Rastreio;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class EnderecoSolicitacaoRepositorio : IEnderecoSolicitacaoRepositorio
    {
        private readonly ZaldeLiaDbContext _db;

        public EnderecoSolicitacaoRepositorio(ZaldeLiaDbContext db)
        {
            _db = db;
        }

        public async Task<List<EnderecoSolicitacao>> SearchAsync(
            int empresaCallerId,
            bool canSeeAll,
            string? pesquisar,
            DateTime? dataInicio,
            DateTime? dataFim,
            EnderecoSolicitacaoStatus? status,
            EnderecoSolicitacaoTipo? tipo,
            CancellationToken ct)
        {
            var q = _db.EnderecoSolicitacaos.AsNoTracking().AsQueryable();

            // multi-tenant: se não pode ver todos, filtra pela empresa do caller
            if (!canSeeAll)
                q = q.Where(x => x.IdEmpresa == empresaCallerId);

            // Campo de pesquisa: aceita CanonicalKey, cidade, bairro, rua ou CEP
            if (!string.IsNullOrWhiteSpace(pesquisar))
            {
                // The term is lowered once and every column is lowered inside the query, which
                // makes the match case-insensitive. Cep is coalesced to empty text, so a missing
                // CEP simply does not match.
                var k = pesquisar.Trim().ToLower();
                q = q.Where(x =>
                    x.CanonicalKey.ToLower().Contains(k) ||
                    x.Cidade.ToLower().Contains(k) ||
                    x.Bairro.ToLower().Contains(k) ||
                    x.Rua.ToLower().Contains(k) ||
                    (x.Cep ?? "").ToLower().Contains(k)
                );
            }

            // Dates are compared by whole day: dataInicio starts at its midnight, and dataFim
            // becomes an exclusive bound at the following midnight. A dataFim of day D at 15:30,
            // for example, becomes < D+1 at 00:00, so all of day D is included.
            if (dataInicio.HasValue)
                q = q.Where(x => x.DataCriacao >= dataInicio.Value.Date);

            if (dataFim.HasValue)
                q = q.Where(x => x.DataCriacao < dataFim.Value.Date.AddDays(1));

            if (status.HasValue)
                q = q.Where(x => x.Status == status.Value);

            if (tipo.HasValue)
                q = q.Where(x => x.Tipo == tipo.Value);

            // Results come newest first, and the CancellationToken is passed on to the query.
            return await q.OrderByDescending(x => x.DataCriacao).ToListAsync(ct);
        }

        /// <summary>
        /// Returns null both when the id does not exist and when, with canSeeAll false, it belongs
        /// to another company, so callers cannot tell these two cases apart. Pass asNoTracking
        /// false when the result will be changed and saved.
        /// </summary>
        public async Task<EnderecoSolicitacao?> GetByIdAsync(
            long id,
            int empresaCallerId,
            bool canSeeAll,
            bool asNoTracking,
            CancellationToken ct)
        {
            var q = _db.EnderecoSolicitacaos.AsQueryable();

            if (asNoTracking)
                q = q.AsNoTracking();

            q = q.Where(x => x.Id == id);

            if (!canSeeAll)
                q = q.Where(x => x.IdEmpresa == empresaCallerId);

            return await q.FirstOrDefaultAsync(ct);
        }

        public async Task UpsertCacheFromSolicitacaoAsync(
            EnderecoSolicitacao s,
            DateTime expiresAtUtc,
            CancellationToken ct)
        {
            // The lookup matches on CanonicalKey and IdEmpresa, so each company keeps its own
            // cache entry for the same address.
            var cache = await _db.EnderecosCache
                .FirstOrDefaultAsync(x => x.Key == s.CanonicalKey && x.IdEmpresa == s.IdEmpresa, ct);

            if (cache == null)
            {
                cache = new EnderecoCache
                {
                    IdEmpresa = s.IdEmpresa,
                    Key = s.CanonicalKey,
                    Country = "BR",
                    State = s.Uf,
                    City = s.Cidade,
                    District = s.Bairro,
                    Street = s.Rua,
                    Number = s.Numero,
                    ZipCode = s.Cep ?? "",
                    Latitude = s.Latitude,
                    Longitude = s.Longitude,
                    Provider = "CACHE",
                    CreatedAtUtc = DateTime.UtcNow,
                    ExpiresAtUtc = expiresAtUtc
                };
                _db.EnderecosCache.Add(cache);
            }
            else
            {
                // On update, Key, IdEmpresa and CreatedAtUtc keep their stored values. The other
                // fields are overwritten from the request, and ExpiresAtUtc moves to the new
                // value.
                cache.Country = "BR";
                cache.State = s.Uf;
                cache.City = s.Cidade;
                cache.District = s.Bairro;
                cache.Street = s.Rua;
                cache.Number = s.Numero;
                cache.ZipCode = s.Cep ?? "";
                cache.Latitude = s.Latitude;
                cache.Longitude = s.Longitude;
                cache.Provider = "CACHE";
                cache.ExpiresAtUtc = expiresAtUtc;
            }
        }

        public Task SaveAsync(CancellationToken ct) => _db.SaveChangesAsync(ct);
    }
}
