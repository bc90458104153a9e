/*
 * Fetches the active EmpresaTemplateComprovanteDTO for one empresa and width in millimetres
 * through the shared ApiHttp, with both values placed in the URL path.
 */
using ZaldeLia.Core.DTOs.API;
using System.Threading.Tasks;

namespace ZaldeLia.Core.DTOs.API
{
    public sealed class TemplateComprovanteApi
    {
        private readonly ApiHttp _api;
        /// <summary>
        /// Keeps the given ApiHttp; the class holds no other state.
        /// </summary>
        public TemplateComprovanteApi(ApiHttp api) => _api = api;
        // Ex.: "template-comprovante/ativo/{idEmpresa}/{larguraBobinaMm}"
        public Task<ApiResult<EmpresaTemplateComprovanteDTO>> ObterAtivoAsync(
            int idEmpresa,
            int larguraBobinaMm,
            CancellationToken ct = default)
            => _api.GetAsync<EmpresaTemplateComprovanteDTO>(
                $"/template-comprovante/ativo/{idEmpresa}/{larguraBobinaMm}",
                ct, preferirAutomationKey: true);
    }
}
