/*
 * Declares the data access for address requests. Search and lookup by id both take the caller's
 * company id together with a canSeeAll flag. A cache upsert takes an explicit UTC expiry, and
 * SaveAsync is a separate call of its own.
 */
using ZaldeLia.Entidades.Rastreio;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

public interface IEnderecoSolicitacaoRepositorio
{
    Task<List<EnderecoSolicitacao>> SearchAsync(int empresaCallerId, bool canSeeAll, string pesquisar, DateTime? dataInicio, DateTime? dataFim, EnderecoSolicitacaoStatus? status, EnderecoSolicitacaoTipo? tipo, CancellationToken ct);
    /// <summary>
    /// asNoTracking is chosen per call, and a null result covers an id the caller's scope does not
    /// reach.
    /// </summary>
    Task<EnderecoSolicitacao?> GetByIdAsync(long id, int empresaCallerId, bool canSeeAll, bool asNoTracking, CancellationToken ct);
    Task UpsertCacheFromSolicitacaoAsync(EnderecoSolicitacao s, DateTime expiresAtUtc, CancellationToken ct);
    Task SaveAsync(CancellationToken ct);
}
