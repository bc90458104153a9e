/*
 * Declares the asynchronous store behind address tracking. It holds cached addresses, distances
 * and routes, each looked up by key against a current UTC time. It also covers daily API quota
 * rows per provider, address requests per company with existence checks, and lookups of a
 * company's address and delivery distance.
 */
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Entidades.Rastreio;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Interfaces;

public interface IRastreioRepositorio
{
    Task<EnderecoCache?> GetEnderecoAsync(string key, DateTime nowUtc, CancellationToken ct);
    /// <summary>
    /// This overload also takes a nullable company id.
    /// </summary>
    Task<EnderecoCache?> GetEnderecoAsync(string key, int? idEmpresa, DateTime nowUtc, CancellationToken ct);

    Task<EnderecoCache?> GetEnderecoAsyncNoDistrict(AddressRequestDTO req, int? idEmpresa, DateTime now, CancellationToken ct = default);

    Task SaveEnderecoAsync(EnderecoCache e, CancellationToken ct);

    Task<DistanciaCache?> GetDistanciaAsync(string keyHash, DateTime nowUtc, CancellationToken ct);

    Task SaveDistanciaAsync(DistanciaCache d, CancellationToken ct);

    Task<ApiQuota> GetOrCreateQuotaAsync(string provider, DateTime dayUtc, int defaultLimit, CancellationToken ct);

    /// <summary>
    /// Takes the integer id of a quota row rather than a provider and day, so the caller needs the
    /// row first, for example from GetOrCreateQuotaAsync.
    /// </summary>
    Task IncrementQuotaAsync(int quotaId, CancellationToken ct);

    Task<EnderecoSolicitacao?> GetSolicitacaoByIdAsync(long id, int idEmpresa, CancellationToken ct);

    /// <summary>
    /// The caller chooses asNoTracking on each call, and every filter after the company id is
    /// nullable.
    /// </summary>
    Task<IReadOnlyList<EnderecoSolicitacao>> ListSolicitacoesAsync(int idEmpresa, string? pesquisar,
    DateTime? dataInicio, DateTime? dataFim, EnderecoSolicitacaoStatus? status,
    EnderecoSolicitacaoTipo? tipo, bool asNoTracking, CancellationToken ct);

    Task<IReadOnlyList<EnderecoCache>> SearchEnderecoCacheAsync(string query, int? idEmpresa, int take, CancellationToken ct = default);

    Task AddSolicitacaoAsync(EnderecoSolicitacao s, CancellationToken ct);

    Task<bool> ExistsSolicitacaoPendenteAsync(int idEmpresa, string canonicalKey, CancellationToken ct);

    Task<bool> ExistsSolicitacaoQualquerStatusAsync(int idEmpresa, string canonicalKey, CancellationToken ct);

    /// <summary>
    /// This save call takes no entity argument.
    /// </summary>
    Task SaveAsync(CancellationToken ct);

    Task<int?> ResolveOwnerEmpresaIdByAddressKeyAsync(string addressKey, CancellationToken ct);

    /// <summary>
    /// The search radius defaults to 100 metres, and ignorarExpirados defaults to true.
    /// </summary>
    Task<EnderecoCache?> BuscarEnderecoCacheProximoAsync(double lat, double lng, int idEmpresa, double raioMetros = 100, bool ignorarExpirados = true, CancellationToken ct = default);

    Task<decimal?> GetMaxDistanciaRegraKmAsync(int idEmpresa, CancellationToken ct);

    Task<EmpresaEnderecoBasicoDTO?> GetEmpresaEnderecoBasicoAsync(int idEmpresa, CancellationToken ct);

    Task<RotaCache?> GetRotaAsync(string keyHash, DateTime nowUtc, CancellationToken ct);

    Task SaveRotaAsync(RotaCache entity, CancellationToken ct);
}
