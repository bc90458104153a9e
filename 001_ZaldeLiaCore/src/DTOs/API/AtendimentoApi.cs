/*
 * Maps service-hours operations onto REST endpoints of one shared ApiHttp. It reads the status,
 * the weekly schedule and the special-date calendar, and saves the week. It creates, edits and
 * removes special dates by id, and switches a link off or back on immediately. Every call keeps
 * the default requerAutenticacao, so each needs a bearer token and goes through ApiHttp's refresh
 * and retry handling.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.ViewModels;

namespace ZaldeLia.Core.DTOs.API
{
    public sealed class AtendimentoApi
    {
        private readonly ApiHttp _api;

        public AtendimentoApi(ApiHttp api) => _api = api;

        /// <summary>
        /// ApiHttp strips the leading slash, so the path resolves under the configured base path.
        /// </summary>
        public Task<ApiResult<AtendimentoStatusDto>> ObterStatusAsync(CancellationToken ct = default)
            => _api.GetAsync<AtendimentoStatusDto>("/atendimento/status", ct);

        public Task<ApiResult<DiaAtendimentoSemanalViewModel>> ObterSemanaAsync(CancellationToken ct = default)
            => _api.GetAsync<DiaAtendimentoSemanalViewModel>("/atendimento/semana", ct);

        /// <summary>
        /// The response is typed as object, so on success Data holds the returned JSON as a
        /// JsonElement, or null for an empty body.
        /// </summary>
        public Task<ApiResult<object>> SalvarSemanaAsync(DiaAtendimentoSemanalViewModel model, CancellationToken ct = default)
            => _api.PutAsync<DiaAtendimentoSemanalViewModel, object>("/atendimento/semana", model, ct);

        public Task<ApiResult<CalendarioAtendimentoViewModel>> ObterEspeciaisAsync(CancellationToken ct = default)
            => _api.GetAsync<CalendarioAtendimentoViewModel>("/atendimento/especiais", ct);

        public Task<ApiResult<CalendarioAtendimentoItemViewModel>> ObterEspecialAsync(int id, CancellationToken ct = default)
            => _api.GetAsync<CalendarioAtendimentoItemViewModel>($"/atendimento/especiais/{id}", ct);

        public Task<ApiResult<object>> CriarEspecialAsync(CalendarioAtendimentoViewModel model, CancellationToken ct = default)
            => _api.PostAsync<CalendarioAtendimentoViewModel, object>("/atendimento/especiais", model, ct);

        public Task<ApiResult<object>> EditarEspecialAsync(int id, CalendarioAtendimentoViewModel model, CancellationToken ct = default)
            => _api.PutAsync<CalendarioAtendimentoViewModel, object>($"/atendimento/especiais/{id}", model, ct);

        public Task<ApiResult<object>> RemoverEspecialAsync(int id, CancellationToken ct = default)
            => _api.DeleteAsync<object>($"/atendimento/especiais/{id}", ct);

        /// <summary>
        /// new { } serializes to "{}", so these POSTs send an empty JSON object rather than no
        /// body.
        /// </summary>
        public Task<ApiResult<AtendimentoLinkAcaoResponse>> DesativarAgoraAsync(CancellationToken ct = default)
            => _api.PostAsync<object, AtendimentoLinkAcaoResponse>("/atendimento/link/desativar-agora", new { }, ct);

        public Task<ApiResult<AtendimentoLinkAcaoResponse>> ReativarAgoraAsync(CancellationToken ct = default)
            => _api.PostAsync<object, AtendimentoLinkAcaoResponse>("/atendimento/link/reativar-agora", new { }, ct);
    }
}
