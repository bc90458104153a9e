/*
 * Tests the address repositories against a test database: requests for new addresses scoped by
 * company, and the shared autocomplete and place-details catalogs. Each test seeds rows through
 * one context and reads them back through fresh contexts from NovoContexto. The first test covers
 * company scoping, filters and how a request is copied into EnderecosCache. The second covers
 * upserts, hit counting, deactivation and purging in both catalogs.
 */
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Tests.Dados;

public class EnderecosTests
{
    [Fact]
    public async Task SolicitacoesDeEndereco_EscopoDaEmpresaFiltrosECopiaParaOCache()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var outra = await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        // Every request shares the same CEP, so CanonicalKey differs only by the upper-cased
        // street. All of them are created by the first company's user.
        EnderecoSolicitacao Nova(int idEmpresa, string rua, EnderecoSolicitacaoStatus status) => new()
        {
            IdEmpresa = idEmpresa, Uf = "PR", Cidade = "Curitiba", Bairro = "Centro", Rua = rua, Numero = "10", Cep = "80020000",
            Status = status, CanonicalKey = "80020000|PR|" + rua.ToUpper(), IdUsuarioCriacao = u.Id,
        };
        // Two requests belong to the first company and one to the other. The other company's
        // request is also on 'Rua XV', so only company scoping can exclude it.
        db.EnderecoSolicitacaos.AddRange(
            Nova(u.IdEmpresa, "Rua XV", EnderecoSolicitacaoStatus.Pendente),
            Nova(u.IdEmpresa, "Rua Riachuelo", EnderecoSolicitacaoStatus.Aprovado),
            Nova(outra.IdEmpresa, "Rua XV", EnderecoSolicitacaoStatus.Pendente));
        await db.SaveChangesAsync();

        using var req = db.NovoContexto();
        var repo = new EnderecoSolicitacaoRepositorio(req);
        // With the first company's id and no filters, only its two rows come back.
        Assert.Equal(2, (await repo.SearchAsync(u.IdEmpresa, false, null, null, null, null, null, default)).Count);
        // With the flag true and the text 'rua xv', the count is still 2, not just the first
        // company's one row on Rua XV.
        Assert.Equal(2, (await repo.SearchAsync(u.IdEmpresa, true, "rua xv", null, null, null, null, default)).Count);
        // Both date bounds are the current moment, yet the row saved just before still matches.
        // With status Aprovado added, the result is the single Riachuelo row.
        var aprovada = Assert.Single(await repo.SearchAsync(u.IdEmpresa, false, null, DateTime.Now, DateTime.Now, EnderecoSolicitacaoStatus.Aprovado, null, default));
        // Asking for the approved request under the other company's id gives null, so lookups by
        // id are scoped by company too.
        Assert.Null(await repo.GetByIdAsync(aprovada.Id, outra.IdEmpresa, false, true, default));

        // The read is tracked (asNoTracking false), so the change to Numero below is made on an
        // entity this context follows.
        var s = (await repo.GetByIdAsync(aprovada.Id, u.IdEmpresa, false, asNoTracking: false, default))!;
        await repo.UpsertCacheFromSolicitacaoAsync(s, DateTime.UtcNow.AddDays(30), default);
        await repo.SaveAsync(default);
        s.Numero = "20";
        await repo.UpsertCacheFromSolicitacaoAsync(s, DateTime.UtcNow.AddDays(60), default);
        await repo.SaveAsync(default);

        using var leitura = db.NovoContexto();
        // Two upserts for the same request leave a single cache row, so the second call updated
        // the first instead of adding a row.
        var cache = Assert.Single(leitura.EnderecosCache);
        Assert.Equal(("20", "CACHE", u.IdEmpresa), (cache.Number, cache.Provider, cache.IdEmpresa));
    }

    [Fact]
    public async Task CatalogoDeLugares_RepeticaoAtualizaEContaAcessosEDesativadoSomeDasBuscas()
    {
        using var db = BancoDeTeste.Criar();
        var consultas = new PlaceAutocompleteCatalogRepository(db);
        // Every query has the same input text, and only the hash and the predictions JSON vary.
        // The hash is therefore what identifies an entry.
        PlaceAutocompleteCatalog Consulta(string hash, string json) => new() { QueryInput = "rua xv", QueryNorm = "RUA XV", QueryHash = hash, PredictionsJson = json };
        await consultas.UpsertAsync(Consulta("h1", "[1]"), default);
        // The same hash is upserted again through a separate context, and the JSON is replaced
        // ('[1]' becomes '[2]') rather than a second row being added.
        await new PlaceAutocompleteCatalogRepository(db.NovoContexto()).UpsertAsync(Consulta("h1", "[2]"), default);
        await consultas.UpsertAsync(Consulta("h2", "[]"), default);
        await consultas.TouchByHashAsync("h1", default);
        var h1 = (await consultas.GetByHashAsync("h1", default))!;
        // Three calls touch h1: the first upsert, the repeat and TouchByHashAsync. Together they
        // give HitCount 3.
        Assert.Equal(("[2]", 3), (h1.PredictionsJson, h1.HitCount));
        await consultas.DeactivateByHashAsync("h2", "obsoleta", default);
        // Once deactivated, h2's JSON is no longer returned, though the row itself remains, as the
        // purge below counts it.
        Assert.Null(await consultas.GetJsonByHashAsync("h2", default));
        // A cutoff one minute in the future makes both entries older than it, so both are purged.
        Assert.Equal(2, await consultas.PurgeOldAsync(DateTime.UtcNow.AddMinutes(1), default));

        var lugares = new PlaceDetailsCatalogRepository(db);
        await lugares.UpsertAsync(new PlaceDetailsCatalog
        {
            PlaceId = "p-1", Route = "Rua XV de Novembro", StreetNumber = "10", City = "Curitiba", State = "PR", PostalCode = "80020-000", Source = "CACHE",
        }, default);
        // This second upsert for p-1 carries only FormattedAddress, yet Route survives. HitCount
        // reaches 2 over the two upserts.
        await new PlaceDetailsCatalogRepository(db.NovoContexto()).UpsertAsync(new PlaceDetailsCatalog { PlaceId = "p-1", FormattedAddress = "R. XV de Novembro, 10" }, default);

        var busca = new PlaceDetailsCatalogRepository(db.NovoContexto());
        // The lookup succeeds with the route spelled as in the formatted address, a lower-case
        // city and state, and a CEP without its hyphen.
        var achado = (await busca.SearchByComponentsAsync("R. XV de Novembro", "10", "curitiba", "pr", "80020000", default))!;
        // Saved again without a postal code, the place keeps the CEP digits it had.
        Assert.Equal(("R. XV de Novembro, 10", "Rua XV de Novembro", 2, "80020000"), (achado.FormattedAddress, achado.Route, achado.HitCount, achado.CepDigits));
        Assert.Single(await busca.SearchApprovedByTextAsync("novembro", null, null, 5, default));
        // A different street with the same number, city and state finds nothing.
        Assert.Null(await busca.SearchByComponentsAsync("Rua Riachuelo", "10", "Curitiba", "PR", null, default));
    }
}
