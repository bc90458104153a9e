/*
 * Declares the contract for address, coordinate and route lookups. Requests go in as
 * AddressRequestDTO, DistanceRequestDTO or DistanceCoordsRequestDTO, and results come back as
 * AddressResultDTO, DistanceResultDTO, DistanceRouteFullDTO or cache-hit DTOs. Most members accept
 * an optional CancellationToken, and several have a twin overload that adds a nullable company id.
 * Beside the lookups, it exposes members over EnderecoSolicitacao and EnderecoCache entities,
 * keyed by company id and a canonical key.
 */
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Entidades.Rastreio;


namespace ZaldeLia.Negocio.Interface;
public interface IRastreioNegocio
{
    Task<AddressResultDTO> ObterEnderecoAsync(AddressRequestDTO req, CancellationToken ct = default);
    /// <summary>
    /// The nullable idEmpresa allows null, so callers may leave the company unset, while the
    /// overload above takes no company id at all.
    /// </summary>
    Task<AddressResultDTO> ObterEnderecoAsync(AddressRequestDTO req, int? idEmpresa, CancellationToken ct = default);
    /// <summary>
    /// The result is nullable, so a null return is the no-hit case that callers must handle.
    /// </summary>
    Task<AddressCacheHitDTO?> TryGetEnderecoFromCacheAsync(AddressRequestDTO req, int? idEmpresa, CancellationToken ct = default);
    Task<AddressCacheHitDTO?> TryGetEnderecoFromCacheAsync(AddressRequestDTO req, CancellationToken ct = default);

    Task<DistanceResultDTO> ObterDistanciaAsync(DistanceRequestDTO req, CancellationToken ct = default);
    Task<DistanceResultDTO> ObterDistanciaAsync(DistanceRequestDTO req, int? idEmpresa, CancellationToken ct = default);
    /// <summary>
    /// mode defaults to "driving" here and in the other route members, and as a plain string its
    /// allowed values are not constrained by the signature.
    /// </summary>
    Task<DistanceResultDTO> ObterDistanciaPorCoordenadasAsync(DistanceCoordsRequestDTO req, string mode = "driving", CancellationToken ct = default);
    /// <summary>
    /// Unlike ObterDistanciaPorCoordenadasAsync, this takes no mode and returns a bare double
    /// instead of a DistanceResultDTO.
    /// </summary>
    Task<double> CalcularDistanciaKmAsync(DistanceCoordsRequestDTO req, CancellationToken ct = default);

    Task<CepLookupDTO> ConsultarCepAsync(string cepDigits, CancellationToken ct = default);

    Task<AddressResultDTO> ReverseGeocodeAsync(double latitude, double longitude, CancellationToken ct = default);
    Task<DistanceResultDTO> ObterDistanciaEnderecoParaCoordenadasRotaAsync(
        AddressRequestDTO origin,
        double toLatitude,
        double toLongitude,
        string mode = "driving",
        CancellationToken ct = default);

    Task<DebugDistanceReportDTO> DebugProbeEnderecoParaCoordenadasAsync(
        AddressRequestDTO origin,
        double toLatitude,
        double toLongitude,
        string mode = "driving",
        CancellationToken ct = default);

    Task<DistanceResultDTO> ObterDistanciaPorCoordenadasRotaAsync(
        DistanceCoordsRequestDTO req,
        string mode = "driving",
        CancellationToken ct = default);


    /// <summary>
    /// These three request members give CancellationToken no default, so callers must pass one
    /// explicitly.
    /// </summary>
    Task<bool> JaExisteSolicitacaoPendenteAsync(int idEmpresa, string canonicalKey, CancellationToken ct);
    Task<bool> JaExisteSolicitacaoQualquerStatusAsync(int idEmpresa, string canonicalKey, CancellationToken ct);
    Task<long> CriarSolicitacaoAsync(EnderecoSolicitacao s, CancellationToken ct);

    Task<EnderecoCache?> BuscarEnderecoCacheProximoAsync(double lat, double lng, int idEmpresa, CancellationToken ct = default);
    Task<int?> ResolveOwnerEmpresaIdByAddressKeyAsync(string addressKey, CancellationToken ct = default);
    /// <summary>
    /// query and idEmpresa are both nullable, and take has no default.
    /// </summary>
    Task<IReadOnlyList<AddressCacheHitDTO>> SearchEnderecoCacheAsync(string? query, int? idEmpresa, int take, CancellationToken ct);
    Task<decimal?> GetMaxDistanciaRegraKmAsync(int idEmpresa, CancellationToken ct = default);

    /// <summary>
    /// Returns a nullable named tuple, and null means there are no coordinates to give for that
    /// company.
    /// </summary>
    Task<(double Latitude, double Longitude)?> GetEmpresaCoordsAsync(int idEmpresa, CancellationToken ct = default);

    Task<DistanceRouteFullDTO> ObterRotaPorCoordenadasCompletaAsync(DistanceCoordsRequestDTO req, string mode = "driving", CancellationToken ct = default);
    Task<DistanceRouteFullDTO> ObterRotaCompletaAsync(AddressResultDTO originAddr, AddressResultDTO destAddr, string mode = "driving", CancellationToken ct = default);


    /// <summary>
    /// The address result is nullable, so callers must handle a company with no address.
    /// </summary>
    Task<AddressResultDTO?> GetEmpresaEnderecoAsync(int idEmpresa, CancellationToken ct = default);
}
