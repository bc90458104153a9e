/*
 * Reads and stages changes for monitored installations, their logs and their remote commands
 * through one shared EF Core context. Add and update methods only mark entities on that context,
 * so nothing reaches the database until SalvarAsync runs SaveChangesAsync. Lookups that show a
 * company name use a left join, so an installation with no matching company still comes back with
 * an empty name. Command queries split rows by status and by ExpiraEmUtc compared with the current
 * UTC time, so active and expirable lists never overlap for the same moment.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Repositorios.Interfaces;
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Dados.Repositorios;

public sealed class MonitoramentoRepositorio : IMonitoramentoRepositorio
{
    /// <summary>
    /// One context serves every method, so entities staged by any Adicionar or Atualizar call pile
    /// up here until SalvarAsync saves them together.
    /// </summary>
    private readonly ZaldeLiaDbContext _db;

    public MonitoramentoRepositorio(ZaldeLiaDbContext db)
    {
        _db = db;
    }

    /// <summary>
    /// With no ordering, if several rows shared an InstallId, which one comes back is not fixed.
    /// </summary>
    public Task<MonitoramentoLocal?> ObterPorInstallIdAsync(Guid installId, CancellationToken ct)
        => _db.MonitoramentosLocais.FirstOrDefaultAsync(x => x.InstallId == installId, ct);

    public Task<MonitoramentoLocal?> ObterPorFingerprintAsync(string fingerprint, CancellationToken ct)
        => _db.MonitoramentosLocais.FirstOrDefaultAsync(x => x.MachineFingerprint == fingerprint, ct);

    public Task<List<MonitoramentoLocal>> ListarPorMachineGuidAsync(int empresaId, string machineGuid, CancellationToken ct)
        => _db.MonitoramentosLocais
            .Where(x => x.EmpresaId == empresaId && x.MachineGuid == machineGuid)
            .ToListAsync(ct);

    public Task<MonitoramentoLocal?> ObterPorIdAsync(Guid id, CancellationToken ct)
        => _db.MonitoramentosLocais.FirstOrDefaultAsync(x => x.Id == id, ct);

    /// <summary>
    /// GroupJoin followed by SelectMany over DefaultIfEmpty is a left join, so a missing company
    /// gives a null NomeFantasia, turned into an empty string below. An unknown id gives (null,
    /// "").
    /// </summary>
    public async Task<(MonitoramentoLocal? Entidade, string EmpresaNome)> ObterPorIdEmpresaAsync(Guid id, CancellationToken ct)
    {
        var row = await _db.MonitoramentosLocais
            .Where(m => m.Id == id)
            .GroupJoin(
                _db.EmpresaContratantes,
                m => m.EmpresaId,
                e => e.Id,
                (m, empresaJoin) => new { m, empresaJoin })
            .SelectMany(
                h => h.empresaJoin.DefaultIfEmpty(),
                (h, empresa) => new { h.m, NomeFantasia = empresa != null ? empresa.NomeFantasia : null })
            .FirstOrDefaultAsync(ct);

        if (row is null)
            return (null, string.Empty);

        return (row.m, row.NomeFantasia ?? string.Empty);
    }

    public Task<bool> ExistePorInstallIdAsync(Guid installId, CancellationToken ct)
        => _db.MonitoramentosLocais.AnyAsync(x => x.InstallId == installId, ct);

    /// <summary>
    /// AddAsync only marks the entity as Added; the ValueTask is turned into a Task to fit the
    /// signature.
    /// </summary>
    public Task AdicionarAsync(MonitoramentoLocal entidade, CancellationToken ct)
        => _db.MonitoramentosLocais.AddAsync(entidade, ct).AsTask();

    /// <summary>
    /// Update marks the whole entity as Modified, attaching it if the context was not tracking it.
    /// </summary>
    public void Atualizar(MonitoramentoLocal entidade)
        => _db.MonitoramentosLocais.Update(entidade);

    /// <summary>
    /// Installations with a RolloutOrdem come first in ascending order, and null counts as
    /// int.MaxValue so it sorts last; ties go to the newest heartbeat. Orders 2, null, 1 come back
    /// as 1, 2, null.
    /// </summary>
    public async Task<List<MonitoramentoLocal>> ListarRolloutPorEmpresaAsync(int empresaId, CancellationToken ct)
        => await _db.MonitoramentosLocais
            .AsNoTracking()
            .Where(x => x.EmpresaId == empresaId)
            .OrderBy(x => x.RolloutOrdem ?? int.MaxValue)
            .ThenByDescending(x => x.UltimoHeartbeat)
            .ToListAsync(ct);

    public Task AdicionarLogAsync(MonitoramentoLocalLog log, CancellationToken ct)
        => _db.MonitoramentosLocaisLogs.AddAsync(log, ct).AsTask();


    /// <summary>
    /// Any failure, cancellation included, is rethrown as InvalidOperationException with the
    /// innermost message, keeping the original as InnerException.
    /// </summary>
    public async Task SalvarAsync(CancellationToken ct)
    {
        try
        {
            await _db.SaveChangesAsync(ct);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("Erro ao salvar logs: " + (ex.GetBaseException()?.Message ?? ex.Message), ex);
        }
    }



    public async Task<List<MonitoramentoListRow>> ListarAsync(
        string? hostname,
        int? empresaId,
        string? versao,
        int take,
        CancellationToken ct)
    {
        // Midnight UTC of the current day; at 15:30 UTC, only logs created since 00:00 UTC that
        // day count toward the daily totals.
        var hoje = DateTime.UtcNow.Date;

        // Each row carries two correlated log counts per installation; the optional filters below
        // act on the projected M, so they narrow the same query before it runs.
        var q = _db.MonitoramentosLocais
            .GroupJoin(
                _db.EmpresaContratantes,
                m => m.EmpresaId,
                e => e.Id,
                (m, empresaJoin) => new { m, empresaJoin })
            .SelectMany(
                h => h.empresaJoin.DefaultIfEmpty(),
                (h, empresa) => new { h.m, empresa })
            .Select(x => new MonitoramentoListRow
            {
                M = x.m,
                EmpresaNome = x.empresa != null ? x.empresa.NomeFantasia : null,
                QtdeLogsHoje = _db.MonitoramentosLocaisLogs.Count(l =>
                    l.MonitoramentoLocalId == x.m.Id &&
                    l.CriadoEm >= hoje),
                QtdeErrosHoje = _db.MonitoramentosLocaisLogs.Count(l =>
                    l.MonitoramentoLocalId == x.m.Id &&
                    l.Nivel == "error" &&
                    l.CriadoEm >= hoje)
            });

        // A blank or whitespace-only hostname is skipped; otherwise any hostname containing the
        // text matches.
        if (!string.IsNullOrWhiteSpace(hostname))
            q = q.Where(x => x.M.Hostname.Contains(hostname));

        if (empresaId.HasValue)
            q = q.Where(x => x.M.EmpresaId == empresaId.Value);

        if (!string.IsNullOrWhiteSpace(versao))
            q = q.Where(x => x.M.VersaoAtual == versao);

        // Newest heartbeat first, then capped at take rows.
        return await q
            .OrderByDescending(x => x.M.UltimoHeartbeat)
            .Take(take)
            .ToListAsync(ct);
    }

    /// <summary>
    /// Same left join as ObterPorIdEmpresaAsync, keyed by InstallId; no match gives (null, "") and
    /// a missing company gives an empty name.
    /// </summary>
    public async Task<(MonitoramentoLocal? Entidade, string EmpresaNome)> ObterPorInstallIdEmpresaAsync(Guid installId, CancellationToken ct)
    {
        var row = await _db.MonitoramentosLocais
            .Where(m => m.InstallId == installId)
            .GroupJoin(
                _db.EmpresaContratantes,
                m => m.EmpresaId,
                e => e.Id,
                (m, empresaJoin) => new { m, empresaJoin })
            .SelectMany(
                h => h.empresaJoin.DefaultIfEmpty(),
                (h, empresa) => new { h.m, Empresa = empresa })
            .FirstOrDefaultAsync(ct);

        if (row is null)
            return (null, "");

        var nome = row.Empresa?.NomeFantasia ?? "";
        return (row.m, nome);
    }

    public Task<List<MonitoramentoLocalLog>> ListarLogsPorMonitoramentoIdAsync(Guid id, int take, CancellationToken ct)
        => _db.MonitoramentosLocaisLogs
            .AsNoTracking()
            .Where(l => l.MonitoramentoLocalId == id)
            .OrderByDescending(l => l.CriadoEm)
            .Take(take)
            .ToListAsync(ct);

    /// <summary>
    /// The log is left-joined to its installation, and the company is looked up from that
    /// installation, so a log whose installation is gone still returns with empty hostname and
    /// company name.
    /// </summary>
    public async Task<(MonitoramentoLocalLog? Log, string Instalacao, string EmpresaNome)> ObterLogPorIdAsync(long id, CancellationToken ct)
    {
        var row = await _db.MonitoramentosLocaisLogs
            .AsNoTracking()
            .Where(l => l.Id == id)
            .GroupJoin(
                _db.MonitoramentosLocais,
                l => l.MonitoramentoLocalId,
                m => m.Id,
                (l, mJoin) => new { l, mJoin })
            .SelectMany(
                x => x.mJoin.DefaultIfEmpty(),
                (x, m) => new { x.l, m, Empresa = m == null ? null : _db.EmpresaContratantes.FirstOrDefault(e => e.Id == m.EmpresaId) })
            .FirstOrDefaultAsync(ct);

        if (row is null)
            return (null, "", "");

        // Installation label: the installation's hostname, e.g. "PC01".
        var instalacao = row.m != null ? row.m.Hostname : "";
        var empresaNome = row.Empresa?.NomeFantasia ?? "";
        return (row.l, instalacao, empresaNome);
    }

    /// <summary>
    /// Matches a "logfile" entry by exact message for one installation. The result is tracked, so
    /// changes go through AtualizarLog and SalvarAsync.
    /// </summary>
    public Task<MonitoramentoLocalLog?> ObterLogfileAsync(Guid monitoramentoLocalId, string mensagem, CancellationToken ct)
        => _db.MonitoramentosLocaisLogs
            .FirstOrDefaultAsync(x => x.MonitoramentoLocalId == monitoramentoLocalId
                                      && x.Nivel == "logfile"
                                      && x.Mensagem == mensagem, ct);

    public void AtualizarLog(MonitoramentoLocalLog log) => _db.MonitoramentosLocaisLogs.Update(log);

    /// <summary>
    /// Only unexpired commands that are Pendente or Recebido, oldest first, at most 20.
    /// </summary>
    public Task<List<MonitoramentoLocalComando>> ListarComandosPendentesAsync(Guid monitoramentoLocalId, CancellationToken ct)
        => _db.MonitoramentosLocaisComandos
            .Where(x => x.MonitoramentoLocalId == monitoramentoLocalId
                     && (x.Status == "Pendente" || x.Status == "Recebido")
                     && x.ExpiraEmUtc > DateTime.UtcNow)
            .OrderBy(x => x.CriadoEmUtc)
            .Take(20)
            .ToListAsync(ct);

        /// <summary>
        /// Like ListarComandosPendentesAsync but also includes Executando, with the same cap of 20.
        /// </summary>
        public Task<List<MonitoramentoLocalComando>> ListarComandosAtivosAsync(Guid monitoramentoLocalId, CancellationToken ct)
            => _db.MonitoramentosLocaisComandos
                .Where(x => x.MonitoramentoLocalId == monitoramentoLocalId
                         && (x.Status == "Pendente"
                          || x.Status == "Recebido"
                          || x.Status == "Executando")
                         && x.ExpiraEmUtc > DateTime.UtcNow)
                .OrderBy(x => x.CriadoEmUtc)
                .Take(20)
                .ToListAsync(ct);

        /// <summary>
        /// Same three statuses as ListarComandosAtivosAsync, but only those whose expiry has
        /// passed, with no order or cap.
        /// </summary>
        public Task<List<MonitoramentoLocalComando>> ListarComandosExpiraveisAsync(Guid monitoramentoLocalId, CancellationToken ct)
            => _db.MonitoramentosLocaisComandos
                .Where(x => x.MonitoramentoLocalId == monitoramentoLocalId
                         && (x.Status == "Pendente" || x.Status == "Recebido" || x.Status == "Executando")
                         && x.ExpiraEmUtc <= DateTime.UtcNow)
                .ToListAsync(ct);

        /// <summary>
        /// Looks a command up by its RequestId; the result is tracked, so it can be changed and
        /// saved.
        /// </summary>
        public Task<MonitoramentoLocalComando?> ObterComandoPorRequestIdAsync(string requestId, CancellationToken ct)
            => _db.MonitoramentosLocaisComandos.FirstOrDefaultAsync(x => x.RequestId == requestId, ct);

        public Task AdicionarComandoAsync(MonitoramentoLocalComando comando, CancellationToken ct)
            => _db.MonitoramentosLocaisComandos.AddAsync(comando, ct).AsTask();

        public void AtualizarComando(MonitoramentoLocalComando comando) => _db.MonitoramentosLocaisComandos.Update(comando);

        /// <summary>
        /// The result is untracked, so changing it needs AtualizarComando before SalvarAsync.
        /// </summary>
        public Task<MonitoramentoLocalComando?> ObterComandoPorIdAsync(long id, CancellationToken ct)
            => _db.MonitoramentosLocaisComandos.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id, ct);
}
