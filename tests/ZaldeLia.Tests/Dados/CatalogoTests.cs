/*
 * Integration tests for the catalog repositories: sizes, product groups and their sizes, products
 * and size prices, images, divisions and extras. Each test gets a database from BancoDeTeste,
 * seeds a company, user and groups through Semente, writes through one context and reads back
 * through db.NovoContexto(), so the asserts see what was stored rather than entities the writing
 * context already tracks. Several tests check that deleting is logical, meaning rows are hidden
 * from lists but can still be found, and that codes are matched after trimming and without regard
 * to case.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Tests.Dados;

public class CatalogoTests
{
    /// <summary>
    /// Builds an unsaved size for the user's company, with the user as its creator.
    /// </summary>
    private static Tamanho NovoTamanho(Usuario u, string codigo, string nome, int ordem) =>
        new() { IdEmpresa = u.IdEmpresa, CodigoTerceiro = codigo, Nome = nome, Ordem = ordem, IdUsuarioCriacao = u.Id };

    [Fact]
    public async Task Grupos_TamanhosEnviadosSaoOConjuntoEExclusaoEscondeOGrupo()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var tamanhos = new TamanhoRepositorio(db);
        Tamanho media = NovoTamanho(u, "M", "Média", 1), grande = NovoTamanho(u, "G", "Grande", 2);
        await tamanhos.SalvarAsync(media);
        await tamanhos.SalvarAsync(grande);
        var pizzas = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        await Semente.GrupoAsync(db, u, "BB", "Bebidas");

        // As a form post would: the whole group, detached, saved on a new context.
        async Task SalvarTamanhosAsync(params GrupoTamanho[] enviados)
        {
            // The group is read through one context and saved through a separate one, req, so the
            // entity reaching SalvarGrupoAsync is detached and its GrupoTamanhos list holds only
            // what was sent.
            using var req = db.NovoContexto();
            var grupo = (await new GrupoProdutoRepositorio(db.NovoContexto()).BuscarPorIdAsync(pizzas.Id))!;
            grupo.GrupoTamanhos = enviados.ToList();
            await new GrupoProdutoRepositorio(req).SalvarGrupoAsync(grupo);
        }
        GrupoTamanho Novo(Tamanho t) => new() { IdEmpresa = u.IdEmpresa, IdTamanho = t.Id, IdUsuarioCriacao = u.Id };
        // The first save adds both sizes, so two links are read back.
        await SalvarTamanhosAsync(Novo(media), Novo(grande));
        var leitura = new GrupoProdutoRepositorio(db.NovoContexto());
        var salvos = (await leitura.BuscarPorIdComTamanhosAsync(pizzas.Id))!.GrupoTamanhos;
        Assert.Equal(2, salvos.Count);

        // Zeroing IdGrupo on the links that are sent again checks that the save still ties them to
        // the group being saved.
        foreach (var gt in salvos) gt.IdGrupo = 0; // a form post may not send the size's group key
        // Sending only the medium size must leave exactly that one stored, so the large size link
        // is removed rather than kept.
        await SalvarTamanhosAsync(salvos.Single(gt => gt.IdTamanho == media.Id));
        using (var outra = db.NovoContexto())
            Assert.Equal(new[] { media.Id }, (await new GrupoProdutoRepositorio(outra).BuscarPorIdComTamanhosAsync(pizzas.Id))!.GrupoTamanhos.Select(gt => gt.IdTamanho));

        // After the group is deleted the company's group list shows only "Bebidas". The lookup by
        // codes still finds the group from " pz ", trimmed and matched without regard to case,
        // when excluded rows are included, which the omitted argument evidently allows, and finds
        // nothing when incluirExcluidos is false.
        await new GrupoProdutoRepositorio(db.NovoContexto()).ExcluirGrupoAsync(pizzas.Id);
        leitura = new GrupoProdutoRepositorio(db.NovoContexto());
        var (grupos, sucesso, _) = await leitura.BuscarGrupoPorIdEmpresaAsync(u.IdEmpresa);
        Assert.True(sucesso);
        Assert.Equal(new[] { "Bebidas" }, grupos.Select(g => g.Nome));
        Assert.Single(await leitura.BuscarPorCodigosAsync(u.IdEmpresa, new[] { " pz " }));
        Assert.Empty(await leitura.BuscarPorCodigosAsync(u.IdEmpresa, new[] { "PZ" }, incluirExcluidos: false));
    }

    [Fact]
    public async Task Produtos_PrecoPorTamanhoEBuscaComCuringasLiterais()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var media = NovoTamanho(u, "M", "Média", 1);
        await new TamanhoRepositorio(db).SalvarAsync(media);
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        // The names "Promo 50%" and "Promo 500" make the search test meaningful: if the "%" in
        // "50%" acted as a wildcard, both names would match.
        var promo = await Semente.ProdutoAsync(db, u, grupo, "P1", "Promo 50%", 30m);
        await Semente.ProdutoAsync(db, u, grupo, "P2", "Promo 500", 40m);

        var repo = new ProdutoRepositorio(db);
        // The first save adds the medium size price of 35.
        promo.ProdutoTamanhos = new List<ProdutoTamanho> { new() { IdEmpresa = u.IdEmpresa, IdTamanho = media.Id, Valor = 35m, IdUsuarioCriacao = u.Id } };
        await repo.SalvarProdutoAsync(promo);
        // The product is edited through its own context, as one request would do: the loaded size
        // price is changed to 33 and saved, and the reread must show one price of 33, not a second
        // row.
        using (var req = db.NovoContexto())
        {
            var edicao = new ProdutoRepositorio(req);
            var carregado = (await edicao.BuscarPorIdAsync(promo.Id, u.IdEmpresa))!;
            carregado.ProdutoTamanhos!.Single().Valor = 33m;
            await edicao.SalvarProdutoAsync(carregado);
        }

        var leitura = new ProdutoRepositorio(db.NovoContexto());
        Assert.Equal(33m, Assert.Single((await leitura.BuscarPorIdAsync(promo.Id, u.IdEmpresa))!.ProdutoTamanhos!).Valor);
        var achados = await leitura.BuscarTodosProdutoComImagemFiltradoAsync(u, "50%", status: null, idGrupo: null);
        Assert.Equal(new[] { "Promo 50%" }, achados.Select(p => p.Nome));

        // Deleting the product takes the temp folder as the image root; afterwards the export
        // lists only P2.
        await repo.ExcluirProdutoAsync(promo.Id, Path.GetTempPath());
        Assert.Equal(new[] { "P2" }, (await leitura.ExportarProdutosAsync(u.IdEmpresa)).Select(p => p.Codigo));

        // A new product's new size takes the product's company and creating user.
        var nova = await repo.SalvarProdutoAsync(new Produto { IdEmpresa = u.IdEmpresa, IdGrupo = grupo.Id, CodigoTerceiro = "P3", Nome = "Nova", Status = true, ValorBase = 20m,
            DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id, ProdutoTamanhos = new List<ProdutoTamanho> { new() { IdTamanho = media.Id, Valor = 25m } } });
        // The new size price was given only IdTamanho and Valor, so the asserts show that saving
        // fills in the product's company and creating user.
        var tamanhoNovo = Assert.Single((await new ProdutoRepositorio(db.NovoContexto()).BuscarPorIdAsync(nova.Id, u.IdEmpresa))!.ProdutoTamanhos!);
        Assert.Equal((u.IdEmpresa, u.Id, 25m), (tamanhoNovo.IdEmpresa, tamanhoNovo.IdUsuarioCriacao, tamanhoNovo.Valor));
    }

    [Fact]
    public async Task Produtos_BuscaPorPrefixoOuBaseDeCodigoExigeOSublinhado()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        // Two codes share the base "abc" followed by "_", in different case; "abcx1" shares the
        // letters but has no underscore.
        foreach (var codigo in new[] { "abc_1", "ABC_2", "abcx1" })
            await Semente.ProdutoAsync(db, u, grupo, codigo, codigo, 10m);

        var repo = new GrupoProdutoRepositorio(db.NovoContexto());
        // The prefix " abc " is trimmed and matched without regard to case, and "abcx1" is left
        // out, so "_" is matched literally, not as a one-character wildcard. Ordinal order puts
        // "ABC_2" first because upper-case letters sort before lower-case ones.
        Assert.Equal(new[] { "ABC_2", "abc_1" }, (await repo.BuscarProdutosPorPrefixoCodigoAsync(u.IdEmpresa, " abc ")).Select(p => p.CodigoTerceiro).Order(StringComparer.Ordinal));
        Assert.Equal(2, (await repo.BuscarProdutosPorBaseCodigoAsync(u.IdEmpresa, "ABC")).Count());
    }

    [Fact]
    public async Task ExportarGrupos_FracionaPelaRegraOuPelaMaiorDivisaoEUmComplemento()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var a = await Semente.GrupoAsync(db, u, "A", "Alfa");
        var b = await Semente.GrupoAsync(db, u, "B", "Beta");
        await Semente.GrupoAsync(db, u, "C", "Gama");
        // Divisions S1, S2 and S3 are given the digit in their code, 1, 2 and 3, as the numeric
        // argument.
        var div = new[] { "S1", "S2", "S3" }.ToDictionary(c => c, c => Semente.Divisao(u, a, c, c[1] - '0'));
        db.AddRange(div.Values);
        // Rule "M" maps to divisions S1 and S2; the second entry also has Ordem 1.
        db.AddRange(
            new FracionamentoRegra { IdEmpresa = u.IdEmpresa, CodigoFraciona = "M", CodigoDivisao = "S1", Ativo = true },
            new FracionamentoRegra { IdEmpresa = u.IdEmpresa, CodigoFraciona = "M", CodigoDivisao = "S2", Ativo = true, Ordem = 1 });
        await db.SaveChangesAsync();
        var grupoDivisoes = new GrupoDivisaoRepositorio(db);
        // Group A is linked to S1 and S2, group B to S2 and S3, and group C to no division.
        foreach (var (g, d) in new[] { (a, "S1"), (a, "S2"), (b, "S2"), (b, "S3") })
            grupoDivisoes.Adicionar(new GrupoDivisao { IdEmpresa = u.IdEmpresa, IdGrupo = g.Id, IdDivisao = div[d].Id, Ativo = true, IdUsuarioCriacao = u.Id });
        await grupoDivisoes.SaveChangesAsync();
        // Two extra groups, "B-2" then "A-1", are both linked to group A.
        foreach (var codigo in new[] { "B-2", "A-1" })
        {
            var ge = await Semente.GrupoExtraAsync(db, u, codigo, codigo);
            db.Add(new GrupoExtraGrupo { IdEmpresa = u.IdEmpresa, IdGrupoExtra = ge.Id, IdGrupo = a.Id, IdUsuarioCriacao = u.Id });
        }
        await db.SaveChangesAsync();

        var exportados = await new GrupoProdutoRepositorio(db.NovoContexto()).ExportarGruposAsync(u.IdEmpresa);

        // A's divisions S1 and S2 are the set of rule "M", so A exports "M". B's S2 and S3 match
        // no rule, and the test expects "T"; by the test name, this comes from its largest
        // division. C, with no divisions, exports "1". Only A has a complement list, expected as
        // "A" for its two linked extra groups.
        Assert.Equal(new[] { ("A", "M", "A"), ("B", "T", null), ("C", "1", null) },
            exportados.Select(g => (g.Codigo, g.Fraciona, g.Lista_Complemento)));
    }

    [Fact]
    public async Task Imagens_PrincipalEAMenorOrdemEExcluirDoGrupoApagaOArquivo()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        var produto = await Semente.ProdutoAsync(db, u, grupo, "P1", "Calabresa", 30m);
        var pImagens = new ProdutoImagemRepositorio(db);
        // The image with Ordem 2 is saved before the one with Ordem 1, so the asserts show that
        // order, not insertion, decides the main image and the list order.
        foreach (var (nome, ordem) in new[] { ("verso.jpg", 2), ("capa.jpg", 1) })
            await pImagens.SalvarAsync(new ProdutoImagem { IdEmpresa = u.IdEmpresa, IdProduto = produto.Id, NomeArquivo = nome, CaminhoArquivo = nome, Ordem = ordem, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id });

        Assert.Equal("capa.jpg", (await pImagens.BuscarPrincipalPorProdutoAsync(produto.Id))!.NomeArquivo);
        // Deleting an id that does not exist must neither throw nor change the product's images.
        await pImagens.ExcluirAsync(-1);
        Assert.Equal(new[] { "capa.jpg", "verso.jpg" }, (await pImagens.ListarPorProdutoAsync(produto.Id)).Select(i => i.NomeArquivo));

        // The group's image paths start with "/" and the files exist under this temp folder;
        // deleting the group's images is given the folder and must remove both files as well as
        // the rows.
        var raiz = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(raiz, "pizzas.jpg"), "x");
        var gImagens = new GrupoImagemRepositorio(db);
        await gImagens.SalvarAsync(new GrupoImagem { IdEmpresa = u.IdEmpresa, IdGrupo = grupo.Id, NomeArquivo = "pizzas.jpg", CaminhoArquivo = "/pizzas.jpg", Ordem = 1, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id });
        File.WriteAllText(Path.Combine(raiz, "bordas.jpg"), "x");
        await gImagens.SalvarAsync(new GrupoImagem { IdEmpresa = u.IdEmpresa, IdGrupo = grupo.Id, NomeArquivo = "bordas.jpg", CaminhoArquivo = "/bordas.jpg", Ordem = 2, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id });

        await gImagens.ExcluirGrupoImagemAsync(grupo.Id, raiz);

        Assert.False(File.Exists(Path.Combine(raiz, "pizzas.jpg")));
        Assert.False(File.Exists(Path.Combine(raiz, "bordas.jpg")));
        Assert.Empty(await gImagens.ListarPorGrupoAsync(grupo.Id));
        Directory.Delete(raiz, true);
    }

    [Fact]
    public async Task TamanhosEDivisoes_VinculoReativadoEExclusaoLogicaRevertidaPelaImportacao()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        // Two divisions, U1 and S2, are created for the group.
        Divisao inteira = Semente.Divisao(u, grupo, "U1", 1), meia = Semente.Divisao(u, grupo, "S2", 2);
        db.AddRange(inteira, meia);
        await db.SaveChangesAsync();
        var repo = new TamanhoRepositorio(db);
        Tamanho broto = NovoTamanho(u, "B", "Broto", 1), grande = NovoTamanho(u, "G", "Grande", 2);
        await repo.SalvarAsync(broto);
        await repo.SalvarAsync(grande);

        // After a link is added, set inactive and added again, it is listed as active and the
        // table still holds one row, so the second call reactivates the existing link.
        await repo.AdicionarOuAtivarAsync(grande.Id, meia.Id, u);
        await repo.InativarTodosPorTamanhoAsync(grande.Id, u.IdEmpresa);
        Assert.Empty(await repo.BuscarDivisoesPorTamanhoAsync(grande.Id));
        await repo.AdicionarOuAtivarAsync(grande.Id, meia.Id, u);
        Assert.Equal(new[] { "S2" }, (await repo.BuscarDivisoesPorTamanhoAsync(grande.Id)).Select(d => d.CodigoTerceiro));
        Assert.Equal(1, await db.TamanhoDivisaos.CountAsync());

        // "gran" is matched as part of the name, without regard to case.
        Assert.Equal(new[] { "Grande" }, (await repo.BuscarTodosFiltradoAsync(u.IdEmpresa, "gran")).Select(t => t.Nome));
        // After broto is deleted it is missing from the list. The upsert of " b " is expected to
        // bring it back as "B", trimmed and matched without regard to case, which is the logical
        // deletion undone by the import.
        await repo.ExcluirAsync(broto.Id);
        Assert.Equal(new[] { "G" }, (await repo.ListarTamanhosAsync(u.IdEmpresa)).Select(t => t.Codigo));
        await repo.UpsertTamanhosAsync(new[] { new Tamanho { IdEmpresa = u.IdEmpresa, CodigoTerceiro = " b ", Nome = "Broto", Ativo = true, Ordem = 1, IdUsuarioCriacao = u.Id } });
        Assert.Equal(new[] { "B", "G" }, (await repo.ListarTamanhosAsync(u.IdEmpresa)).Select(t => t.Codigo));
        // "m" and " M " in one batch give a single size, and the stored code is "m", as in the
        // first entry.
        await repo.UpsertTamanhosAsync(new[] { NovoTamanho(u, "m", "Média", 3), NovoTamanho(u, " M ", "Média", 3) });
        Assert.Equal(new[] { "B", "G", "m" }, (await repo.ListarTamanhosAsync(u.IdEmpresa)).Select(t => t.Codigo));
        var calabresa = await Semente.ProdutoAsync(db, u, grupo, "P1", "Calabresa", 30m);
        ProdutoTamanho Preco(decimal valor) => new() { IdEmpresa = u.IdEmpresa, IdProduto = calabresa.Id, IdTamanho = grande.Id, Valor = valor, IdUsuarioCriacao = u.Id };
        // Two prices for the same product and size in one batch leave one row, valued 42, the
        // later entry.
        await repo.UpsertProdutoTamanhosAsync(new[] { Preco(40m), Preco(42m) });
        Assert.Equal(42m, (await db.NovoContexto().ProdutoTamanhos.SingleAsync()).Valor);

        var vinculos = new GrupoDivisaoRepositorio(db);
        // The link to "S2" is active and the link to "U1" is not, so only "S2" counts as an active
        // link of the group.
        vinculos.Adicionar(new GrupoDivisao { IdEmpresa = u.IdEmpresa, IdGrupo = grupo.Id, IdDivisao = meia.Id, Ativo = true, IdUsuarioCriacao = u.Id });
        vinculos.Adicionar(new GrupoDivisao { IdEmpresa = u.IdEmpresa, IdGrupo = grupo.Id, IdDivisao = inteira.Id, Ativo = false, IdUsuarioCriacao = u.Id });
        await vinculos.SaveChangesAsync();
        var divisoes = new DivisaoRepositorio(db.NovoContexto());
        Assert.Equal(new[] { "S2" }, (await divisoes.ObterVinculosAtivosDoGrupoAsync(grupo.Id)).Select(v => v.Divisao.CodigoTerceiro));
        // The test expects exactly one use type, with the text "Pizza".
        Assert.Equal(new[] { "Pizza" }, (await divisoes.ObterTiposUsoAsync()).Select(t => t.Text));
        // A use type id other than the group's must not match the division.
        Assert.False(await divisoes.ExistsPorTipoUsoAsync(meia.Id, grupo.IdTipoUso + 1));
        // Deleting the group's division links removes the inactive one too, so reading through a
        // new context finds none.
        await divisoes.ExcluirGrupoDivisoesAsync(grupo.Id);
        Assert.Empty(await new GrupoDivisaoRepositorio(db.NovoContexto()).ObterPorGrupoAsync(grupo.Id));
    }

    [Fact]
    public async Task Extras_LimitesEPadraoDoGrupoEExclusaoDoGrupoComSeusExtras()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var bordas = await Semente.GrupoExtraAsync(db, u, "BRD", "Bordas");
        var repo = new ExtraRepositorio(db);
        // Creates an extra in "Bordas" with a quantity limit of 2, saved through the repository.
        Task<Extra> NovoAsync(string codigo, string nome, bool padrao, bool ativo = true) => repo.SalvarExtraAsync(new Extra
        {
            IdEmpresa = u.IdEmpresa, IdGrupoExtra = bordas.Id, CodigoTerceiro = codigo, Nome = nome, Status = ativo, UsoPadrao = padrao,
            QuantidadeLimite = 2, Ordem = 1, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id,
        });
        // The code " cat " is stored trimmed, as "cat".
        var catupiry = await NovoAsync(" cat ", "Catupiry", padrao: true);
        var cheddar = await NovoAsync("ched", "Cheddar", padrao: false);
        var antiga = await NovoAsync("old", "Antiga", padrao: false, ativo: false);

        var leitura = new ExtraRepositorio(db.NovoContexto());
        Assert.Equal("cat", catupiry.CodigoTerceiro);
        // The filter "CAT" matches without regard to case, and the result comes with its
        // GrupoExtra loaded.
        Assert.Equal("Bordas", Assert.Single(await leitura.BuscarTodosExtraFiltradoAsync(u, "CAT", null, bordas.Id)).GrupoExtra.NomeGrupoExtra);
        // The ids include a duplicate and an inactive extra: the result is keyed by id without
        // error, the inactive one is left out, and catupiry's tuple ends with its limit of 2.
        var limites = await leitura.ObterMetadadosLimiteAsync(u.IdEmpresa, new[] { catupiry.Id, antiga.Id, catupiry.Id });
        Assert.Equal((1, 2), limites[catupiry.Id]);
        Assert.False(limites.ContainsKey(antiga.Id));
        // Catupiry is the group's default extra; once it is ignored nothing is found, because
        // cheddar is not a default.
        Assert.Equal((catupiry.Id, "Catupiry"), await leitura.BuscarUsoPadraoNoGrupoAsync(u.IdEmpresa, bordas.Id));
        Assert.Null(await leitura.BuscarUsoPadraoNoGrupoAsync(u.IdEmpresa, bordas.Id, idIgnorar: catupiry.Id));
        // The lookup of " CHED " is trimmed and matched without regard to case.
        Assert.Equal(cheddar.Id, (await leitura.ObterPorCodigoTerceiroAsync(u.IdEmpresa, " CHED "))!.Id);
        // The export lists two extras, the active ones, leaving out the inactive "Antiga".
        Assert.Equal(2, (await new GrupoExtraRepositorio(db.NovoContexto()).ListarExtrasParaExportacaoAsync(u.IdEmpresa)).Count);

        // Deleting the extra group with its extras leaves the lists and export empty, while
        // cheddar can still be read by id and is marked Excluido, so the delete is logical.
        await new GrupoExtraRepositorio(db).ExcluirGrupoExtraComExtrasAsync(bordas.Id, u.Id);

        leitura = new ExtraRepositorio(db.NovoContexto());
        Assert.Empty(await leitura.BuscarTodosExtraAsync(u));
        Assert.True((await leitura.BuscarPorIdAsync(cheddar.Id))!.Excluido);
        Assert.Empty(await new GrupoExtraRepositorio(db.NovoContexto()).ListarExtrasParaExportacaoAsync(u.IdEmpresa));
    }
}
