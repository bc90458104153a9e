/*
 * Fetches one company record by id through a shared ApiHttp as an authenticated GET, returning the
 * deserialized EmpresaResponse inside an ApiResult.
 */
using ZaldeLia.Core.DTOs.API.Response;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Core.DTOs.API
{
    public sealed class EmpresaApi
    {
        private readonly ApiHttp _api;

        public EmpresaApi(ApiHttp api) => _api = api;

        public Task<ApiResult<EmpresaResponse>> ObterPorIdAsync(int idEmpresa, CancellationToken ct = default)
            => _api.GetAsync<EmpresaResponse>($"/Empresa/{idEmpresa}", ct);

    }
}
