/*
 * Declares the contract for monitoring data keyed by a Guid monitoramento local id. Heartbeats and
 * log entries come in as request DTOs, and rollout items are read per empresa. Listings, details
 * and logs feed view models. Commands are created by monitoramento local id or install id, polled
 * with a request DTO, and have their status updated by long id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static ZaldeLia.Core.DTOs.API.MonitoramentoDtos;
using ZaldeLia.Core.ViewModels.MonitoramentoVM;

namespace ZaldeLia.Negocio.Interface
{
    public interface IMonitoramentoNegocio
    {
        Task<HeartbeatResponseDto> UpsertHeartbeatAsync(HeartbeatRequestDto req, CancellationToken ct);
        Task RegistrarLogAsync(MonitorLogRequestDto req, CancellationToken ct);

        Task<IReadOnlyList<RolloutItemDto>> ObterRolloutAsync(int empresaId, CancellationToken ct);
        /// <summary>
        /// take defaults to 500, and every filter is optional.
        /// </summary>
        Task<List<MonitoramentoItemVM>> ListarAsync(string? hostname, int? empresaId, string? versao, int take = 500, CancellationToken ct = default);
        Task<MonitoramentoLogsModalVM> ListarLogsAsync(Guid monitoramentoLocalId, CancellationToken ct = default);
        Task<MonitoramentoDetalheVM?> ObterDetalhesAsync(Guid monitoramentoLocalId, CancellationToken ct = default);
        Task<MonitoramentoLogDetalheVM?> ObterLogAsync(long id, CancellationToken ct = default);

        Task<MonitoramentoComandoPollResponseDto> PollComandosAsync(MonitoramentoComandoPollRequestDto req, CancellationToken ct);

        Task AtualizarComandoAsync(long id, MonitoramentoComandoStatusRequestDto req, CancellationToken ct);

        /// <summary>
        /// Returns the MonitoramentoLocalComando entity directly rather than a DTO; the usuario id
        /// and name may be null.
        /// </summary>
        Task<ZaldeLia.Entidades.Infra.MonitoramentoLocalComando> CriarComandoAsync(Guid monitoramentoLocalId, string tipo, int? usuarioId, string? usuarioNome, CancellationToken ct);
        Task<ZaldeLia.Entidades.Infra.MonitoramentoLocalComando> CriarComandoPorInstallIdAsync(Guid installId, string tipo, int? usuarioId, string? usuarioNome, CancellationToken ct);
        Task<ZaldeLia.Entidades.Infra.MonitoramentoLocalComando?> ObterComandoAsync(long id, CancellationToken ct);
    }
}
