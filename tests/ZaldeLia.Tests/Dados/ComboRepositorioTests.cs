/*
 * Tests the combo repository end to end: pizzas with a large size, a Calabresa promotion for
 * today's weekday and a drink are seeded. A two-step combo is then saved, with a fixed pizza price
 * and a free drink, and each wizard step is built to check prices, step bounds and deletion.
 */
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Tests.Dados;

public class ComboRepositorioTests
{
    [Fact]
    public async Task Combo_WizardPrecoFixoComPromocaoDoDiaEGrupoGratuito()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var pizzas = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        var bebidas = await Semente.GrupoAsync(db, u, "BB", "Bebidas");
        var grande = new Tamanho { IdEmpresa = u.IdEmpresa, CodigoTerceiro = "G", Nome = "Grande", Ordem = 1, IdUsuarioCriacao = u.Id };
        await new TamanhoRepositorio(db).SalvarAsync(grande);
        db.Add(new GrupoTamanho { IdEmpresa = u.IdEmpresa, IdGrupo = pizzas.Id, IdTamanho = grande.Id, IdUsuarioCriacao = u.Id });
        foreach (var (nome, valor) in new[] { ("Calabresa", 40m), ("Mussarela", 38m) })
        {
            var p = await Semente.ProdutoAsync(db, u, pizzas, nome, nome, valor);
            db.Add(new ProdutoTamanho { IdEmpresa = u.IdEmpresa, IdProduto = p.Id, IdTamanho = grande.Id, Valor = valor, IdUsuarioCriacao = u.Id });
            // The rule uses today's weekday from DateTime.Now, the same clock the wizard is given
            // below, so the 10% discount applies while the test runs.
            if (nome == "Calabresa")
                db.Add(new ProdutoPromocao
                {
                    IdProduto = p.Id, Ativo = true, IdUsuarioCriacao = u.Id,
                    Regras = { new ProdutoPromocaoRegra { DiaSemana = (int)DateTime.Now.DayOfWeek, PercentualDesconto = 10m } },
                });
        }
        await Semente.ProdutoAsync(db, u, bebidas, "REF", "Refri", 6m);
        await db.SaveChangesAsync();

        var repo = new ComboRepositorio(db);
        // Step 1 offers the pizza group at a fixed price of 30, and step 2 offers the drink group
        // for free.
        var combo = new Combo
        {
            IdEmpresa = u.IdEmpresa, Nome = "Família",
            Itens =
            {
                new ComboItem { Ordem = 1, Grupos = { new ComboItemGrupo { IdGrupoProduto = pizzas.Id, TipoPrecoGrupo = TipoPrecoCombo.PrecoFixo, PrecoFixoGrupo = 30m } } },
                new ComboItem { Ordem = 2, Grupos = { new ComboItemGrupo { IdGrupoProduto = bebidas.Id, TipoPrecoGrupo = TipoPrecoCombo.Gratuito } } },
            },
        };
        await repo.SalvarComboAsync(combo);
        // The name is found when no id is excluded (0), and not when the combo's own id is
        // excluded, so an edit can keep its name.
        Assert.True(await repo.ExisteNomeComboAsync(u.IdEmpresa, "Família", 0));
        Assert.False(await repo.ExisteNomeComboAsync(u.IdEmpresa, "Família", combo.Id));

        var leitura = new ComboRepositorio(db.NovoContexto());
        // Asking for step 0 gives step 1 of 2, with the single size linked to the pizza group.
        var passo1 = (await leitura.MontarWizardAsync(u.IdEmpresa, combo.Id, 0, "/img/", DateTime.Now, default))!;
        Assert.Equal((1, 2), (passo1.PassoAtual, passo1.TotalPassos));
        Assert.Equal("Grande", Assert.Single(passo1.Tamanhos).Nome);
        var pizzasDoPasso = Assert.Single(passo1.ProdutosPorGrupo).Produtos.OrderBy(p => p.Nome).ToList();
        // Both pizzas take the fixed price of 30 rather than their own 40 and 38; Calabresa's 10%
        // promotion is taken from that, 30 × 0.9 = 27, and it is flagged as promoted.
        Assert.Equal(new[] { (27m, true), (30m, false) }, pizzasDoPasso.Select(p => (p.Preco, p.HasPromocao)));

        // Step 9 is past the end, and the wizard is expected to return the last step, 2.
        var passo2 = (await leitura.MontarWizardAsync(u.IdEmpresa, combo.Id, 9, "/img/", DateTime.Now, default))!;
        Assert.Equal(2, passo2.PassoAtual);
        var refri = Assert.Single(Assert.Single(passo2.ProdutosPorGrupo).Produtos);
        // The free drink costs 0 in the combo, keeps its normal price of 6 for display, and is
        // marked as free.
        Assert.Equal((0m, 6m, true), (refri.Preco, refri.PrecoNormal, refri.GratisNoCombo));

        // Once the combo is deleted, no wizard can be built for it and the company has no active
        // combos.
        await repo.ExcluirComboAsync(combo.Id);
        Assert.Null(await new ComboRepositorio(db.NovoContexto()).MontarWizardAsync(u.IdEmpresa, combo.Id, 1, "/img/", DateTime.Now, default));
        Assert.Empty(await leitura.BuscarAtivosPorEmpresaIdAsync(u.IdEmpresa));
    }
}
