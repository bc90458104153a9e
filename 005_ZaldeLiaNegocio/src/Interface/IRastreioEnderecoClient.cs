/*
 * Address resolution client contract: autocomplete with optional number, district, city, state and
 * postal code hints, place details, full resolution from a request DTO, and postal code lookup.
 * Every call accepts an optional correlation id.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.DTOs.RastreioAPI.Endereco;
using ZaldeLia.Core.DTOs.RastreioAPI.Response;

namespace ZaldeLia.Negocio.Interface
{
    public interface IRastreioEnderecoClient
    {
        Task<PlacesAutocompleteResponse> AutocompleteAsync(
            string input,
            int empresaId,
            string? sessionToken = null,
            double? lat = null,
            double? lng = null,
            string? numero = null,
            string? bairro = null,
            string? cidade = null,
            string? uf = null,
            string? cep = null,
            string? correlationId = null,
            CancellationToken ct = default);

        /// <summary>
        /// Unlike IRastreioApiService, details come back as an EnderecoResolucaoResultDTO, the same
        /// type ResolverAsync returns.
        /// </summary>
        Task<EnderecoResolucaoResultDTO> DetailsAsync(
            string placeId,
            int empresaId,
            string? sessionToken = null,
            string? correlationId = null,
            CancellationToken ct = default);

        Task<EnderecoResolucaoResultDTO> ResolverAsync(
            EnderecoResolucaoRequestDTO request,
            string? correlationId = null,
            CancellationToken ct = default);

        /// <summary>
        /// City and state are optional alongside the postal code.
        /// </summary>
        Task<EnderecoCepResultDTO> ConsultarCepAsync(
            string cep,
            string? cidade = null,
            string? uf = null,
            string? correlationId = null,
            CancellationToken ct = default);
    }
}
