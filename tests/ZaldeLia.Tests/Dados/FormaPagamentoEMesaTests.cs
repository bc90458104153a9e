/*
 * Tests the payment-method and table repositories: ordering, filtered lookups, company scoping and
 * the uniqueness rules the database enforces. Rows are saved through one repository and read back
 * through a fresh context. A second seeded company checks that nothing is visible across
 * companies.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Tests.Dados;

public class FormaPagamentoEMesaTests
{
    [Fact]
    public async Task FormasPagamento_BuscasPorNomeECodigoECodigoRepetidoRecusado()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var outra = await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        var repo = new FormaPagamentoRepositorio(db);
        // All payment methods belong to the first company. Ordem is given out of name order, so
        // the listing below shows the sort by it.
        FormaPagamento Nova(string codigo, string nome, int ordem, bool online = true) => new()
        {
            IdEmpresa = u.IdEmpresa, CodigoTerceiro = codigo, Nome = nome, Ordem = ordem, DisponivelOnline = online, IdUsuarioCriacao = u.Id,
        };
        var pix = await repo.SalvarAsync(Nova("PIX", "Pix", 2));
        await repo.SalvarAsync(Nova("DIN", "Dinheiro", 1, online: false));
        await repo.SalvarAsync(Nova("VALE", "Vale 50%", 3));

        var leitura = new FormaPagamentoRepositorio(db.NovoContexto());
        // The listing follows Ordem: Dinheiro (1), Pix (2), Vale 50% (3).
        Assert.Equal(new[] { "Dinheiro", "Pix", "Vale 50%" }, (await leitura.BuscarTodosAsync(u)).Select(f => f.Nome));
        // Filtering on '%' matches only 'Vale 50%', so the percent sign is taken literally, not as
        // a wildcard.
        Assert.Equal(new[] { "Vale 50%" }, (await leitura.BuscarTodosFiltradoAsync(u, "%", null)).Select(f => f.Nome));
        // Dinheiro was saved with DisponivelOnline false, so asking for online methods leaves Pix
        // and Vale.
        Assert.Equal(new[] { "Pix", "Vale 50%" }, (await leitura.BuscarPorEmpresaAsync(u.IdEmpresa, true, disponivelOnline: true)).Select(f => f.Nome));
        // The name check ignores surrounding spaces and case. Passing Pix's own id excludes it, so
        // an edit isn't reported as clashing with itself.
        Assert.True(await leitura.ExisteOutroComMesmoNomeAsync(u.IdEmpresa, " pix "));
        Assert.False(await leitura.ExisteOutroComMesmoNomeAsync(u.IdEmpresa, "pix", pix.Id));
        // The third-party code lookup also trims and ignores case, while ObterPorCodigoAsync with
        // 'pix' finds nothing.
        Assert.Equal(pix.Id, (await leitura.BuscarPorCodigoTerceiroAsync(u.IdEmpresa, " pix "))!.Id);
        Assert.Null(await leitura.ObterPorCodigoAsync(u.IdEmpresa, "pix"));
        // Reading Pix by id as the other company's user yields null.
        Assert.Null(await leitura.ConsultaAsync(outra, pix.Id));

        // A second 'PIX' code in the same company is rejected by the database.
        await Assert.ThrowsAsync<DbUpdateException>(() => new FormaPagamentoRepositorio(db.NovoContexto()).SalvarAsync(Nova("PIX", "Pix 2", 4)));
    }

    [Fact]
    public async Task Mesas_NumeroUnicoPorEmpresaEDesativadaSaiDasAtivas()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var outra = await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        var repo = new MesaRepositorio(db);
        var varanda = await repo.SalvarMesaAsync(new Mesa { IdEmpresa = u.IdEmpresa, Numero = 1, Nome = "Varanda" });
        await repo.SalvarMesaAsync(new Mesa { IdEmpresa = u.IdEmpresa, Numero = 2, Nome = "Salão" });

        Assert.True(await repo.ExisteNumeroMesaAsync(u.IdEmpresa, 1));
        // idIgnorar leaves out the table being edited. Number 1 is free in the other company, so
        // uniqueness is per company.
        Assert.False(await repo.ExisteNumeroMesaAsync(u.IdEmpresa, 1, idIgnorar: varanda.Id));
        Assert.False(await repo.ExisteNumeroMesaAsync(outra.IdEmpresa, 1));
        // Saving with an existing Id updates that table (here renaming it) instead of inserting a
        // new one.
        await new MesaRepositorio(db.NovoContexto()).SalvarMesaAsync(new Mesa { Id = varanda.Id, IdEmpresa = u.IdEmpresa, Numero = 1, Nome = "Varanda coberta" });
        await new MesaRepositorio(db.NovoContexto()).DesativarMesaAsync(varanda.Id);

        var leitura = new MesaRepositorio(db.NovoContexto());
        // After deactivation only table 2 is listed as active.
        Assert.Equal(new[] { 2 }, (await leitura.BuscarAtivasPorEmpresaAsync(u.IdEmpresa)).Select(m => m.Numero));
        // The full listing still includes the deactivated, renamed table.
        Assert.Equal(new[] { "Varanda coberta", "Salão" }, (await leitura.BuscarTodasPorEmpresaAsync(u)).Select(m => m.Nome));
        // The other company's user can't read this company's table by id.
        Assert.Null(await leitura.ConsultarMesaAsync(outra, varanda.Id));
    }
}
