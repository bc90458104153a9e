/*
 * Declares the contract for EnderecoCache rows: one upsert that returns the resulting entity, and
 * three nullable lookups by long id, or by empresa plus placeId or addressKey.
 */
namespace ZaldeLia.Negocio.Interface;

using ZaldeLia.Entidades.Rastreio;

public interface IEnderecoNegocio
{
    Task<EnderecoCache> UpsertEnderecoCacheAsync(EnderecoCache input, CancellationToken ct);
    Task<EnderecoCache?> BuscarPorIdAsync(long id, CancellationToken ct);
    Task<EnderecoCache?> BuscarPorPlaceIdAsync(int idEmpresa, string placeId, CancellationToken ct);
    Task<EnderecoCache?> BuscarPorAddressKeyAsync(int idEmpresa, string addressKey, CancellationToken ct);
}
