/*
 * Client for the monitoramento endpoints, through which an install reports heartbeats and log
 * entries, reads an empresa's rollout list, polls for pending commands and posts each command's
 * outcome back. Every call goes through the shared ApiHttp with preferirAutomationKey: true.
 * MonitoramentoDtos nests the request and response shapes; the caller identifies itself by
 * InstallId, EmpresaId and an optional MachineFingerprint, and both the heartbeat and the poll
 * responses can return InstallIdCanonico and NovoInstallId.
 */
namespace ZaldeLia.Core.DTOs.API;

public sealed class MonitoramentoApi
{
    private readonly ApiHttp _api;
    public MonitoramentoApi(ApiHttp api) => _api = api;

    // Ex.: "monitoramento/heartbeat"
    public Task<ApiResult<MonitoramentoDtos.HeartbeatResponseDto>> HeartbeatAsync(
        MonitoramentoDtos.HeartbeatRequestDto req, CancellationToken ct = default)
        => _api.PostAsync<MonitoramentoDtos.HeartbeatRequestDto, MonitoramentoDtos.HeartbeatResponseDto>(
            "monitoramento/heartbeat", req, ct, preferirAutomationKey: true);

    // Ex.: "monitoramento/log"
    public Task<ApiResult<MonitoramentoDtos.OkResponseDto>> LogAsync(
        MonitoramentoDtos.MonitorLogRequestDto req, CancellationToken ct = default)
        => _api.PostAsync<MonitoramentoDtos.MonitorLogRequestDto, MonitoramentoDtos.OkResponseDto>(
            "monitoramento/log", req, ct, preferirAutomationKey: true);

    // Ex.: "monitoramento/rollout?empresaId=1"
    public Task<ApiResult<List<MonitoramentoDtos.RolloutItemDto>>> ObterRolloutAsync(int empresaId, CancellationToken ct = default)
        => _api.GetAsync<List<MonitoramentoDtos.RolloutItemDto>>(
            $"monitoramento/rollout?empresaId={empresaId}", ct, preferirAutomationKey: true);



    // Ex.: "monitoramento/comandos/poll"
    public Task<ApiResult<MonitoramentoDtos.MonitoramentoComandoPollResponseDto>> PollComandosAsync(
        MonitoramentoDtos.MonitoramentoComandoPollRequestDto req, CancellationToken ct = default)
        => _api.PostAsync<MonitoramentoDtos.MonitoramentoComandoPollRequestDto, MonitoramentoDtos.MonitoramentoComandoPollResponseDto>(
            "monitoramento/comandos/poll", req, ct, preferirAutomationKey: true);



    // Ex.: "monitoramento/comandos/{id}/status"
    public Task<ApiResult<MonitoramentoDtos.OkResponseDto>> AtualizarComandoAsync(
        long id,
        MonitoramentoDtos.MonitoramentoComandoStatusRequestDto req,
        CancellationToken ct = default)
        => _api.PostAsync<MonitoramentoDtos.MonitoramentoComandoStatusRequestDto, MonitoramentoDtos.OkResponseDto>(
            $"monitoramento/comandos/{id}/status", req, ct, preferirAutomationKey: true);

}

/// <summary>
/// Has no members of its own; it only groups the nested bodies that MonitoramentoApi sends and
/// receives.
/// </summary>
public class MonitoramentoDtos
{
    /// <summary>
    /// Body of HeartbeatAsync; InstallId, EmpresaId, Hostname, VersaoAtual, AtualizadoRecente,
    /// Status, QuantidadeErrosAtuais, EmManutencao and MacAddresses are non-nullable, and every
    /// other field may be left null.
    /// </summary>
    public sealed class HeartbeatRequestDto
    {
        public Guid InstallId { get; set; }
        public int EmpresaId { get; set; }
        public string Hostname { get; set; } = "";
        public string? IpMaquina { get; set; }
        public string VersaoAtual { get; set; } = "0.0.0.0";
        public bool AtualizadoRecente { get; set; }
        public string Status { get; set; } = "ok";
        public string? Tags { get; set; }
        public int? CaixaId { get; set; }
        public string? CaixaNome { get; set; }
        public string? MacAddress { get; set; }
        public string? MachineGuid { get; set; }
        public string? MachineFingerprint { get; set; }
        public string? VersaoGerenciador { get; set; }
        public string? VersaoAutomation { get; set; }
        public string? VersaoAtualizador { get; set; }
        public string? VersaoBootstrapper { get; set; }
        public string? AutomationServiceStatus { get; set; }
        public string? AutomationHealthStatus { get; set; }
        /// <summary>
        /// These flags are nullable, so an unreported check can be sent as null rather than false.
        /// </summary>
        public bool? InternetDisponivel { get; set; }
        public bool? ApiDisponivel { get; set; }
        public bool? DatabaseDisponivel { get; set; }
        public bool? TimeZoneCarregado { get; set; }
        public string? TimeZoneId { get; set; }
        public bool? AutomationStartupConcluido { get; set; }
        public DateTime? AutomationStartupUtc { get; set; }
        public DateTime? UltimaSupervisaoAutomationUtc { get; set; }
        public DateTime? UltimaConsultaPedidosUtc { get; set; }
        public DateTime? UltimoPedidoRecebidoUtc { get; set; }
        public DateTime? UltimoPedidoProcessadoUtc { get; set; }
        public int QuantidadeErrosAtuais { get; set; }
        public string? UltimoErro { get; set; }
        public DateTime? UltimoErroEmUtc { get; set; }
        public string? StatusDetalhe { get; set; }
        public bool EmManutencao { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, and is sent alongside the single MacAddress
        /// field.
        /// </summary>
        public List<string> MacAddresses { get; set; } = new();

    }

    /// <summary>
    /// Body of LogAsync; Nivel defaults to info, and Detalhes is typed object, so it can hold any
    /// value the caller attaches.
    /// </summary>
    public sealed class MonitorLogRequestDto
    {
        public Guid InstallId { get; set; }
        public int EmpresaId { get; set; }
        public string? MachineFingerprint { get; set; }
        public string Nivel { get; set; } = "info";
        public string Mensagem { get; set; } = "";
        public object? Detalhes { get; set; }
    }

    /// <summary>
    /// Fields the server leaves unset stay null or false, so an empty reply has no interval hint,
    /// no rollout hint, and InstallIdDuplicado set to false.
    /// </summary>
    public sealed class HeartbeatResponseDto
    {
        public int? CheckIntervalHintSeconds { get; set; }
        public RolloutHintDto? Rollout { get; set; }
        public Guid? InstallIdCanonico { get; set; }
        public bool InstallIdDuplicado { get; set; }
        public Guid? NovoInstallId { get; set; }
    }

    /// <summary>
    /// Body of PollComandosAsync; it identifies the caller by InstallId, Hostname, EmpresaId and an
    /// optional MachineFingerprint, the same keys a heartbeat sends.
    /// </summary>
    public sealed class MonitoramentoComandoPollRequestDto
    {
        public Guid InstallId { get; set; }
        public string Hostname { get; set; } = "";
        public string? MachineFingerprint { get; set; }
        public int EmpresaId { get; set; }
    }

    /// <summary>
    /// ComandosPendentes is initialised to an empty list, so it is empty rather than null when the
    /// server leaves it unset.
    /// </summary>
    public sealed class MonitoramentoComandoPollResponseDto
    {
        public Guid? InstallIdCanonico { get; set; }
        public Guid? NovoInstallId { get; set; }
        public List<MonitoramentoComandoDto> ComandosPendentes { get; set; } = new();
    }

    /// <summary>
    /// One pending command: Id is the long that AtualizarComandoAsync puts in its path, RequestId
    /// goes back in the status body, and ParametrosJson holds raw JSON text that the caller must
    /// parse itself.
    /// </summary>
    public sealed class MonitoramentoComandoDto
    {
        public long Id { get; set; }
        public Guid MonitoramentoLocalId { get; set; }

        public string Tipo { get; set; } = "";

        public string Status { get; set; } = "Pendente";

        public string? ParametrosJson { get; set; }
        public string RequestId { get; set; } = "";
        public DateTime CriadoEmUtc { get; set; }
        /// <summary>
        /// CriadoEmUtc and ExpiraEmUtc are non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ExpiraEmUtc { get; set; }
    }

    /// <summary>
    /// Body of AtualizarComandoAsync; InstallId, RequestId, Status and EmpresaId are non-nullable,
    /// while the result, the error, the service and health state, and the before-and-after pids and
    /// startup times are optional.
    /// </summary>
    public sealed class MonitoramentoComandoStatusRequestDto
    {
        public Guid InstallId { get; set; }
        public string RequestId { get; set; } = "";

        public string Status { get; set; } = "";

        public string? Resultado { get; set; }
        public string? Erro { get; set; }
        public int EmpresaId { get; set; }
        public string? MachineFingerprint { get; set; }
        public string? ServiceStatus { get; set; }
        public string? HealthStatus { get; set; }
        public int? PidAnterior { get; set; }
        public int? PidNovo { get; set; }
        public DateTime? StartupUtcAnterior { get; set; }
        public DateTime? StartupUtcNovo { get; set; }
    }

    /// <summary>
    /// Permitido stays false unless the server sets it; NotBefore is a DateTimeOffset, so unlike
    /// the plain DateTime fields above it keeps its offset.
    /// </summary>
    public sealed class RolloutHintDto
    {
        public int? Ordem { get; set; }
        public DateTimeOffset? NotBefore { get; set; }
        public bool Permitido { get; set; }
    }

    /// <summary>
    /// One install in the ObterRolloutAsync list; UltimoHeartbeat is non-nullable, while Ordem and
    /// NotBefore may be null.
    /// </summary>
    public sealed class RolloutItemDto
    {
        public Guid InstallId { get; set; }
        public string Hostname { get; set; } = "";
        public string? IpMaquina { get; set; }
        public string VersaoAtual { get; set; } = "";
        public string Status { get; set; } = "";
        public DateTimeOffset UltimoHeartbeat { get; set; }

        public int? Ordem { get; set; }
        public DateTimeOffset? NotBefore { get; set; }
    }

    /// <summary>
    /// Ok defaults to true, so it stays true unless the reply sets it to false.
    /// </summary>
    public sealed class OkResponseDto
    {
        public bool Ok { get; set; } = true;
    }
}
