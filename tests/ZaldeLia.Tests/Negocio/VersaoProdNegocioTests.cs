/*
 * Tests the product-version service: saving through a repository over a test database, rejecting
 * duplicates, finding the latest active version per name and channel, and comparing version
 * strings.
 */
using ZaldeLia.Core.ViewModels.VersaoProdVM;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Negocio.Servicos;

namespace ZaldeLia.Tests.Negocio;

public class VersaoProdNegocioTests
{
    [Fact]
    public async Task Salva_recusa_versao_repetida_e_acha_a_ultima_ativa()
    {
        using var db = BancoDeTeste.Criar();
        var negocio = new VersaoProdNegocio(new VersaoProdRepositorio(db));
        VersaoProdEditVM Vm(string versao, bool ativo) =>
            new() { Nome = "PacoteZaldeLia", Canal = "estavel", Versao = versao, UrlRepositorio = $"https://pacotes.exemplo/{versao}.zip", Ativo = ativo };

        Assert.True((await negocio.SalvarAsync(Vm("1.0.0", true))).ok);
        Assert.True((await negocio.SalvarAsync(Vm("1.1.0", true))).ok);
        Assert.True((await negocio.SalvarAsync(Vm("1.2.0", false))).ok);
        // The padded " 1.1.0 " is still rejected as a duplicate of 1.1.0, so the duplicate check
        // ignores surrounding spaces.
        Assert.Equal((false, "Já existe um registro para este Nome/Canal/Versão."), await negocio.SalvarAsync(Vm(" 1.1.0 ", true)));

        var (ok, dados, _) = await negocio.ObterUltimaAtivaAsync("PacoteZaldeLia", "estavel");
        Assert.True(ok);
        // 1.2.0 is higher but inactive, so 1.1.0 is the latest active version.
        Assert.Equal("1.1.0", dados!.Versao);
        // No version was saved on the beta channel, so the lookup is not ok.
        Assert.False((await negocio.ObterUltimaAtivaAsync("PacoteZaldeLia", "beta")).ok);
    }

    [Fact]
    public void IsNewer_compara_cada_numero_e_o_pre_release()
    {
        // A null repository is enough, since IsNewer works without it.
        var negocio = new VersaoProdNegocio(null!);
        // Parts compare as numbers: 9 < 10, although as text "1.9.9" sorts after "1.10.0".
        Assert.True(negocio.IsNewer("1.9.9", "1.10.0"));
        Assert.True(negocio.IsNewer("2.0.0-beta.1", "2.0.0"));
        Assert.False(negocio.IsNewer("2.0.0", "2.0.0-beta.1"));
        Assert.False(negocio.IsNewer("1.2.3", "1.2.3"));
        Assert.True(negocio.IsNewer("1.2.3-beta.1", "1.2.3-beta.2"));
        // Numeric pre-release parts also compare as numbers, 2 < 10.
        Assert.True(negocio.IsNewer("1.2.3-beta.2", "1.2.3-beta.10"));
        Assert.False(negocio.IsNewer("1.2.3-beta.2", "1.2.3-beta.1"));
    }
}
