/*
 * Tests the monitoring repository, which stores installed stations and their logs and joins them
 * to company names, and the repository of published versions. Both write through a repository and
 * read back through a fresh context. The monitoring test also shows SalvarAsync failing when a
 * second station repeats a company's machine fingerprint. The version test covers latest-active
 * lookup, channel filters, the unique key and deletion.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Tests.Dados;

public class MonitoramentoEVersaoTests
{
    [Fact]
    public async Task Monitoramento_ListaComEmpresaEContagensDoDiaERotuloDoLog()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var repo = new MonitoramentoRepositorio(db);
        // Each station gets a new InstallId. Every station is on version 1.2.0, so the version
        // filter below matches all of them.
        MonitoramentoLocal Estacao(string host, int empresa, string fingerprint) => new()
        {
            InstallId = Guid.NewGuid(), EmpresaId = empresa, Hostname = host, VersaoAtual = "1.2.0", MachineFingerprint = fingerprint,
        };
        var caixa = Estacao("CAIXA-01", u.IdEmpresa, "fp1");
        await repo.AdicionarAsync(caixa, default);
        // The kitchen station points at a company id with no seeded company, so its company name
        // comes back null.
        await repo.AdicionarAsync(Estacao("COZINHA", u.IdEmpresa + 100, "fp2"), default);
        // CAIXA-01 gets two logs, and only this one has Nivel 'error'.
        var erro = new MonitoramentoLocalLog { InstallId = caixa.InstallId, MonitoramentoLocalId = caixa.Id, Nivel = "error", Mensagem = "sem papel" };
        await repo.AdicionarLogAsync(erro, default);
        await repo.AdicionarLogAsync(new MonitoramentoLocalLog { InstallId = caixa.InstallId, MonitoramentoLocalId = caixa.Id, Mensagem = "ok" }, default);
        await repo.SalvarAsync(default);

        var leitura = new MonitoramentoRepositorio(db.NovoContexto());
        var linhas = await leitura.ListarAsync(null, null, "1.2.0", 10, default);
        var linhaCaixa = linhas.Single(l => l.M.Hostname == "CAIXA-01");
        // Today's counts for the cash station: 2 logs, 1 of them an error.
        Assert.Equal(("Pizzaria", 2, 1), (linhaCaixa.EmpresaNome, linhaCaixa.QtdeLogsHoje, linhaCaixa.QtdeErrosHoje));
        Assert.Null(Assert.Single(await leitura.ListarAsync("COZ", null, null, 10, default)).EmpresaNome);
        Assert.Equal("Pizzaria", (await leitura.ObterPorIdEmpresaAsync(caixa.Id, default)).EmpresaNome);
        // An unknown InstallId gives a null station and an empty company name.
        Assert.Equal((null, ""), await leitura.ObterPorInstallIdEmpresaAsync(Guid.NewGuid(), default));
        var (log, instalacao, empresa) = await leitura.ObterLogPorIdAsync(erro.Id, default);
        Assert.Equal(("sem papel", "CAIXA-01", "Pizzaria"), (log!.Mensagem, instalacao, empresa));

        await repo.AdicionarAsync(Estacao("CAIXA-02", u.IdEmpresa, "fp1"), default);
        // A second station for the same company with fingerprint 'fp1' makes the save throw.
        await Assert.ThrowsAsync<InvalidOperationException>(() => repo.SalvarAsync(default));
    }

    [Fact]
    public async Task Versoes_UltimaAtivaPorNomeECanalEChaveUnicaRecusada()
    {
        using var db = BancoDeTeste.Criar();
        var repo = new VersaoProdRepositorio(db);
        // No package name is set here, yet the lookups by 'PacoteZaldeLia' below find these rows.
        VersaoProd Versao(string versao, string canal = "estavel") => new() { Versao = versao, Canal = canal, UrlPacoteZip = $"pacotes/{versao}.zip" };
        await repo.SalvarAsync(Versao("1.0.0"));
        var v11 = await repo.SalvarAsync(Versao("1.1.0"));
        await repo.SalvarAsync(Versao("2.0.0-beta", "beta"));
        v11.Ativo = false;
        // Saving the tracked 1.1.0 with Ativo false leaves 1.0.0 as the latest active stable
        // version.
        await repo.SalvarAsync(v11);

        var leitura = new VersaoProdRepositorio(db.NovoContexto());
        Assert.Equal("1.0.0", (await leitura.ObterUltimaAtivaAsync("PacoteZaldeLia", "estavel"))!.Versao);
        Assert.Equal(new[] { "2.0.0-beta" }, (await leitura.ListarAsync("beta", null)).Select(v => v.Versao));
        // Filtering on the stable channel counts both stable versions, including the inactive
        // 1.1.0.
        Assert.Equal(2, (await leitura.ListarAsync(null, "estavel")).Count);
        Assert.NotNull(await leitura.ObterPorChaveUnicaAsync("PacoteZaldeLia", "beta", "2.0.0-beta"));
        // Repeating name, channel and version is rejected by the database.
        await Assert.ThrowsAsync<DbUpdateException>(() => new VersaoProdRepositorio(db.NovoContexto()).SalvarAsync(Versao("1.0.0")));

        await repo.ExcluirAsync(v11.Id);
        // After deletion, the lookup by id gives null.
        Assert.Null(await leitura.ObterPorIdAsync(v11.Id));
    }
}
