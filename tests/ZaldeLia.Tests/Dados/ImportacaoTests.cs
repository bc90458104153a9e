/*
 * Tests the import repository's code-keyed upserts for products, extras, payment methods, sizes
 * and their group and product links, and the maps it builds from codes back to rows. Each upsert
 * runs twice or with repeated rows. The assertions show that codes are normalized, that repeats
 * update instead of duplicating, and which value is kept. A group, an extra group and a division
 * are seeded first because the imported rows point at them.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Tests.Dados;

public class ImportacaoTests
{
    [Fact]
    public async Task Importacao_UpsertsPorCodigoInseremEAtualizamSemDuplicar()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        var bordas = await Semente.GrupoExtraAsync(db, u, "BRD", "Bordas");
        var meia = Semente.Divisao(u, grupo, "S2", 2);
        // Semente only builds the division, so it is added and saved here before its id is used in
        // the group link.
        db.Add(meia);
        await db.SaveChangesAsync();
        var imp = new PedidoRepositorioImportacao(db);

        // Codes are trimmed and upper-cased; within a batch the first row of a code (or of a size link) wins; blank codes are skipped.
        await imp.UpsertProdutosAsync(u.IdEmpresa, u.Id, new[]
        {
            new Produto { IdGrupo = grupo.Id, CodigoTerceiro = " p1 ", Nome = "Calabresa", ValorBase = 30m },
            new Produto { IdGrupo = grupo.Id, CodigoTerceiro = "P1", Nome = "Repetida", ValorBase = 99m },
            new Produto { IdGrupo = grupo.Id, CodigoTerceiro = "P2", Nome = "Mussarela", ValorBase = 40m },
            new Produto { IdGrupo = grupo.Id, CodigoTerceiro = " ", Nome = "Sem código" },
        });
        // A code already saved is updated through the ON CONFLICT on uq_produto_empresa_codigo.
        await imp.UpsertProdutosAsync(u.IdEmpresa, u.Id, new[] { new Produto { IdGrupo = grupo.Id, CodigoTerceiro = "p2", Nome = "Muçarela", ValorBase = 42m } });
        await imp.UpsertExtrasAsync(u.IdEmpresa, u.Id, new[] { new Extra { IdGrupoExtra = bordas.Id, CodigoTerceiro = "cat", Nome = "Catupiry", ValorAdicional = 8m } });
        // 'CAT' (9) and 'cat' (10) both normalize to CAT. The first row of the batch wins and
        // updates the saved extra, so 9 is kept.
        await imp.UpsertExtrasAsync(u.IdEmpresa, u.Id, new[] { new Extra { IdGrupoExtra = bordas.Id, CodigoTerceiro = "CAT", Nome = "Catupiry", ValorAdicional = 9m }, new Extra { IdGrupoExtra = bordas.Id, CodigoTerceiro = "cat", Nome = "Catupiry", ValorAdicional = 10m } });
        // 'pix' and 'PIX' collapse into one method. The row with no code still appears in the map
        // below, keyed DINHEIRO.
        await imp.UpsertFormasPagamentoAsync(u.IdEmpresa, u.Id, new[] { new FormaPagamento { CodigoTerceiro = "pix", Nome = "Pix" }, new FormaPagamento { CodigoTerceiro = "PIX", Nome = "Pix" }, new FormaPagamento { CodigoTerceiro = null, Nome = "Dinheiro" } });
        // 'G' and 'g' resolve to one size under key G.
        await imp.UpsertTamanhosAsync(u.IdEmpresa, u.Id, new[] { new Tamanho { CodigoTerceiro = "G", Nome = "Grande", Ativo = true }, new Tamanho { CodigoTerceiro = "g", Nome = "Grande", Ativo = true }, new Tamanho { CodigoTerceiro = " ", Nome = "Sem código" } });

        var produtos = await imp.MapearProdutosPorCodigoAsync(u.IdEmpresa);
        // P1 keeps the first row of its batch (Calabresa, 30). P2 holds the values from the second
        // call (Muçarela, 42). The blank-coded product is absent.
        Assert.Equal(new[] { ("P1", "Calabresa", 30m), ("P2", "Muçarela", 42m) }, produtos.OrderBy(p => p.Key).Select(p => (p.Key, p.Value.Nome, p.Value.ValorBase)));
        Assert.Equal(9m, Assert.Single(await imp.MapearExtrasPorCodigoAsync(u.IdEmpresa)).Value.ValorAdicional);
        Assert.Equal(new[] { "DINHEIRO", "PIX" }, (await imp.MapearFormasPorCodigoAsync(u.IdEmpresa)).Keys.Order());
        var tamanhos = await imp.MapearTamanhosPorCodigoAsync(u.IdEmpresa);
        var idGrande = Assert.Single(tamanhos, t => t.Key == "G").Value;

        // The group id is looked up by its normalized code 'PZ'.
        var idGrupo = (await imp.MapearGruposPorCodigoAsync(u.IdEmpresa))["PZ"];
        await imp.UpsertGrupoTamanhosAsync(u.IdEmpresa, u.Id, new[] { new GrupoTamanho { IdGrupo = idGrupo, IdTamanho = idGrande, Ativo = true } });
        // The batch's first row (Ativo false) wins and updates the saved link, so the group-size
        // link ends inactive.
        await imp.UpsertGrupoTamanhosAsync(u.IdEmpresa, u.Id, new[] { new GrupoTamanho { IdGrupo = idGrupo, IdTamanho = idGrande, Ativo = false }, new GrupoTamanho { IdGrupo = idGrupo, IdTamanho = idGrande, Ativo = true } });
        await imp.UpsertProdutoTamanhosAsync(u.IdEmpresa, u.Id, new[] { new ProdutoTamanho { IdProduto = produtos["P1"].Id, IdTamanho = idGrande, Valor = 45m, Ativo = true } });
        // The product-size price likewise becomes 47, the first of the second batch, not 49.
        await imp.UpsertProdutoTamanhosAsync(u.IdEmpresa, u.Id, new[] { new ProdutoTamanho { IdProduto = produtos["P1"].Id, IdTamanho = idGrande, Valor = 47m, Ativo = true }, new ProdutoTamanho { IdProduto = produtos["P1"].Id, IdTamanho = idGrande, Valor = 49m, Ativo = true } });
        var relacao = new GrupoDivisao { IdEmpresa = u.IdEmpresa, IdGrupo = idGrupo, IdDivisao = meia.Id, Ativo = true, IdUsuarioCriacao = u.Id };
        // The same GrupoDivisao instance passed twice still yields one row.
        await imp.InserirGrupoDivisoesAsync(new[] { relacao, relacao });

        using var leitura = db.NovoContexto();
        Assert.False((await leitura.GrupoTamanhos.SingleAsync()).Ativo);
        Assert.Equal(47m, (await leitura.ProdutoTamanhos.SingleAsync()).Valor);
        Assert.Equal(1, await leitura.GrupoDivisaos.CountAsync());
    }
}
