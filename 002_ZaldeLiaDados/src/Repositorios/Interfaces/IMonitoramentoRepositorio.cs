/*
 * Declares data access for installation monitoring. Installations can be found by install id,
 * entity id, fingerprint or machine GUID, with company names where asked; their logs and queued
 * commands are covered too. Adds are asynchronous, updates are synchronous void calls, and
 * SalvarAsync is a separate call.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Dados.Repositorios.Interfaces;

public interface IMonitoramentoRepositorio
{
    Task<MonitoramentoLocal?> ObterPorInstallIdAsync(Guid installId, CancellationToken ct);
    Task AdicionarAsync(MonitoramentoLocal entidade, CancellationToken ct);
    void Atualizar(MonitoramentoLocal entidade);

    Task<bool> ExistePorInstallIdAsync(Guid installId, CancellationToken ct);
    Task<List<MonitoramentoLocal>> ListarRolloutPorEmpresaAsync(int empresaId, CancellationToken ct);
    Task AdicionarLogAsync(MonitoramentoLocalLog log, CancellationToken ct);

    Task SalvarAsync(CancellationToken ct);

    /// <summary>
    /// Every filter except take is nullable.
    /// </summary>
    Task<List<MonitoramentoListRow>> ListarAsync(
       string? hostname,
       int? empresaId,
       string? versao,
       int take,
       CancellationToken ct);

    /// <summary>
    /// The entity is null when no installation matches; the company name is then empty.
    /// </summary>
    Task<(MonitoramentoLocal? Entidade, string EmpresaNome)> ObterPorInstallIdEmpresaAsync(Guid installId, CancellationToken ct);
    /// <summary>
    /// The log is null when no log has this id; the installation label and company name are then empty.
    /// </summary>
    Task<(MonitoramentoLocalLog? Log, string Instalacao, string EmpresaNome)> ObterLogPorIdAsync(long id, CancellationToken ct);
    /// <summary>
    /// Looks up by installation id together with the message text, not by log id.
    /// </summary>
    Task<MonitoramentoLocalLog?> ObterLogfileAsync(Guid monitoramentoLocalId, string mensagem, CancellationToken ct);
    void AtualizarLog(MonitoramentoLocalLog log);
    Task<MonitoramentoLocal?> ObterPorFingerprintAsync(string fingerprint, CancellationToken ct);
    /// <summary>
    /// Returns a list, so more than one installation may share a machine GUID within a company.
    /// </summary>
    Task<List<MonitoramentoLocal>> ListarPorMachineGuidAsync(int empresaId, string machineGuid, CancellationToken ct);
    Task<MonitoramentoLocal?> ObterPorIdAsync(Guid id, CancellationToken ct);

    /// <summary>
    /// Has the same tuple shape as ObterPorInstallIdEmpresaAsync but is keyed by the id parameter
    /// rather than the install id.
    /// </summary>
    Task<(MonitoramentoLocal? Entidade, string EmpresaNome)> ObterPorIdEmpresaAsync(Guid id, CancellationToken ct);

    Task<List<MonitoramentoLocalLog>> ListarLogsPorMonitoramentoIdAsync(Guid id, int take, CancellationToken ct);

    /// <summary>
    /// The three command listings that start here all take only the installation id.
    /// </summary>
    Task<List<MonitoramentoLocalComando>> ListarComandosPendentesAsync(Guid monitoramentoLocalId, CancellationToken ct);
    Task<List<MonitoramentoLocalComando>> ListarComandosAtivosAsync(Guid monitoramentoLocalId, CancellationToken ct);
    Task<List<MonitoramentoLocalComando>> ListarComandosExpiraveisAsync(Guid monitoramentoLocalId, CancellationToken ct);

    /// <summary>
    /// Commands can be fetched by string request id or, further below, by long id.
    /// </summary>
    Task<MonitoramentoLocalComando?> ObterComandoPorRequestIdAsync(string requestId, CancellationToken ct);
    Task AdicionarComandoAsync(MonitoramentoLocalComando comando, CancellationToken ct);
    void AtualizarComando(MonitoramentoLocalComando comando);
    Task<MonitoramentoLocalComando?> ObterComandoPorIdAsync(long id, CancellationToken ct);
}
