/*
 * Tests promotion pricing. A product's promotion takes precedence over its group's, rules are
 * chosen by weekday, and the base price applies when no rule covers the day. The product, its
 * group and both promotions are saved as one graph and priced through a fresh context.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Negocio.Servicos;
using ZaldeLia.Tests.Dados;

namespace ZaldeLia.Tests.Negocio;

public class PromocaoPrecoNegocioTests
{
    [Fact]
    public async Task Promocao_do_produto_antes_da_do_grupo_e_sem_promocao_preco_base()
    {
        using var db = BancoDeTeste.Criar();
        var admin = await Semente.EmpresaComUsuarioAsync(db, TipoUsuario.Administrador);
        // The group has 10% on day 1 and two rules on day 2: 10% and 25%.
        var grupo = new Grupo
        {
            IdEmpresa = admin.IdEmpresa, Nome = "Pizzas", CodigoTerceiro = "G1", Agrupamento = "", Descricao = "", Status = true, DataCriacao = DateTime.Now,
            TipoUso = new TipoUso { Nome = "Padrão" }, IdUsuarioCriacao = admin.Id,
            Promocao = new GrupoPromocao
            {
                Ativo = true, Tipo = TipoPromocao.Percentual, IdUsuarioCriacao = admin.Id,
                Regras = { new() { DiaSemana = 1, PercentualDesconto = 10 }, new() { DiaSemana = 2, PercentualDesconto = 10 }, new() { DiaSemana = 2, PercentualDesconto = 25 } }
            }
        };
        var produto = new Produto
        {
            IdEmpresa = admin.IdEmpresa, Grupo = grupo, CodigoTerceiro = "P1", Nome = "Margherita", Status = true, ValorBase = 39.90m, DataCriacao = DateTime.Now, IdUsuarioCriacao = admin.Id,
            Promocao = new ProdutoPromocao
            {
                Ativo = true, Tipo = TipoPromocao.ValorFixo, IdUsuarioCriacao = admin.Id,
                Regras = { new() { DiaSemana = 1, ValorFixoDesconto = 19.90m } }
            }
        };
        db.Add(produto);
        await db.SaveChangesAsync();
        var negocio = new PromocaoPrecoNegocio(db.NovoContexto());
        // This is a Monday, and DiaSemana 1 matches it, in line with DayOfWeek numbering.
        var segunda = new DateTime(2025, 6, 2, 20, 0, 0);

        var r = await negocio.CalcularAsync(produto, null, 39.90m, segunda, default);
        Assert.True(r.HasPromocao && r.IsPrecoFixo);
        // On Monday the product's fixed-value rule wins over the group's 10%, and PrecoFinal is
        // the fixed value itself.
        Assert.Equal(19.90m, r.PrecoFinal);

        r = await negocio.CalcularAsync(produto, null, 39.90m, segunda.AddDays(1), default);
        Assert.True(r.HasPromocao && !r.IsPrecoFixo);
        // Tuesday has no product rule, so the group's larger Tuesday rule applies: 39.90 × 0.75 =
        // 29.925, shown as 29.93.
        Assert.Equal((29.93m, 25m), (r.PrecoFinal, r.PercentualDesconto));

        r = await negocio.CalcularAsync(produto, null, 39.90m, segunda.AddDays(2), default);
        Assert.False(r.HasPromocao);
        // Wednesday has no rule at either level, so the base price is charged.
        Assert.Equal(39.90m, r.PrecoFinal);
    }
}
