/*
 * Tests the company repository and the delivery fee repositories against a seeded database with
 * two companies. The asserts cover saving company data and weekly hours, adding and removing
 * allowed CEPs, and delivery fee rules: how they are updated, how company ownership is checked,
 * matching address rules, listing km bands, and a database constraint on km rules.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Repositorio;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Tests.Dados;

public class EmpresaRepositorioTests
{
    [Fact]
    public async Task Empresa_DadosHorarioSemanalECepsPermitidos()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        var repo = new EmpresaRepositorio(db);

        var empresa = (await repo.BuscarPorIdAsync(u.IdEmpresa))!;
        empresa.ValorMinimoPedido = 25m;
        // The company is saved through another context, as from a detached form, and the new
        // minimum order value must be read back.
        await new EmpresaRepositorio(db.NovoContexto()).SalvarEmpresaAsync(empresa);
        // Only Sexta and Sabado are set, so every other day reads as false.
        await repo.SalvarAtendimentoSemanalAsync(new AtendimentoSemanal { IdEmpresa = u.IdEmpresa, Sexta = true, Sabado = true });

        // " 80020000 " is stored trimmed, so adding "80020000" later counts as a duplicate and
        // returns false.
        Assert.True(await repo.AdicionarCepPermitidoAsync(u.IdEmpresa, " 80020000 ", u.Id));
        Assert.True(await repo.AdicionarCepPermitidoAsync(u.IdEmpresa, "80010000", u.Id));
        Assert.False(await repo.AdicionarCepPermitidoAsync(u.IdEmpresa, "80020000", u.Id));

        var leitura = new EmpresaRepositorio(db.NovoContexto());
        Assert.Equal(25m, (await leitura.BuscarPorIdAsync(u.IdEmpresa))!.ValorMinimoPedido);
        Assert.Equal(2, (await leitura.BuscarTodasEmpresaAsync()).Count);
        var horario = (await leitura.BuscarAtendimentoSemanalPorEmpresaAsync(u.IdEmpresa))!;
        Assert.True(horario.Sexta && horario.Sabado && !horario.Segunda);
        // The CEPs come back in ascending order, not in the order they were added.
        Assert.Equal(new[] { "80010000", "80020000" }, (await leitura.BuscarTodosPermitidosAsync(u.IdEmpresa)).Select(c => c.Cep));

        // The first removal returns true; a second removal of the same CEP finds nothing and
        // returns false.
        Assert.True(await repo.RemoverCepPermitidoAsync(u.IdEmpresa, "80010000"));
        Assert.False(await repo.RemoverCepPermitidoAsync(u.IdEmpresa, "80010000"));
    }

    [Fact]
    public async Task TaxasEntrega_RegrasDaEmpresaEListasDeTaxas()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var outra = await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        var repo = new EmpresaRepositorio(db);
        // Builds a km band rule from "de" to "ate" km with a fixed fee, active unless stated
        // otherwise.
        TaxaEntregaRegra Km(decimal de, decimal ate, decimal valor, bool ativo = true) => new()
        {
            IdEmpresa = u.IdEmpresa, Tipo = TipoRegraEntrega.PorKm, DistanciaMinKm = de, DistanciaMaxKm = ate,
            ValorTaxaFixa = valor, Ativo = ativo, IdUsuarioCriacao = u.Id,
        };

        // The bands are saved as 5–10, 0–5 and then an inactive 10–20, out of order on purpose,
        // plus one address rule for the Centro district.
        var longe = (await repo.SalvarTaxaEntregaRegraAsync(Km(5, 10, 12m)))!;
        await repo.SalvarTaxaEntregaRegraAsync(Km(0, 5, 6m));
        await repo.SalvarTaxaEntregaRegraAsync(Km(10, 20, 20m, ativo: false));
        var centro = (await repo.SalvarTaxaEntregaRegraAsync(new TaxaEntregaRegra
        {
            IdEmpresa = u.IdEmpresa, Tipo = TipoRegraEntrega.PorEndereco, Cep = "80020000", Bairro = "Centro",
            ValorTaxaFixa = 4m, IdUsuarioCriacao = u.Id,
        }))!;

        // An update copies the fee fields; a rule id of another company is not found.
        longe.ValorTaxaFixa = 15m;
        Assert.Equal(15m, (await repo.SalvarTaxaEntregaRegraAsync(longe))!.ValorTaxaFixa);
        // The rule's id under another company is not found, so the save returns null.
        Assert.Null(await repo.SalvarTaxaEntregaRegraAsync(new TaxaEntregaRegra { Id = longe.Id, IdEmpresa = outra.IdEmpresa }));

        // Address rules match null columns only against null.
        Assert.True(await repo.ExisteRegraEnderecoAsync(u.IdEmpresa, "80020000", null, "Centro", null));
        // The stored rule has no city, so asking with "Curitiba" does not match it.
        Assert.False(await repo.ExisteRegraEnderecoAsync(u.IdEmpresa, "80020000", "Curitiba", "Centro", null));
        // With ignoreId set to the rule's own id, the same lookup finds nothing, which lets an
        // edit keep its own address.
        Assert.False(await repo.ExisteRegraEnderecoAsync(u.IdEmpresa, "80020000", null, "Centro", null, ignoreId: centro.Id));

        // Only active km bands are expected, sorted by starting distance: 0–5 at 6, then 5–10 at
        // 15; the inactive 10–20 band is left out.
        var faixas = await new TaxaEntregaRegraRepositorio(db.NovoContexto()).ListarFaixasKmAsync(u.IdEmpresa);
        Assert.Equal(new decimal?[] { 6m, 15m }, faixas.Select(f => f.Valor));
        // apenasAtivas null includes the inactive band, so all three starting distances appear in
        // order.
        var porKm = await new TaxaEntregaRegraRepositorio(db).ListarPorEmpresaAsync(u.IdEmpresa, apenasAtivas: null, TipoRegraEntrega.PorKm);
        Assert.Equal(new decimal?[] { 0m, 5m, 10m }, porKm.Select(r => r.DistanciaMinKm));
        Assert.Equal(3, (await new TaxaEntregaRepositorio(db).ListarAtivasPorEmpresaAsync(u.IdEmpresa)).Count);

        // A rule cannot be deleted through another company's id.
        Assert.False(await repo.ExcluirTaxaEntregaAsync(outra.IdEmpresa, centro.Id));
        Assert.True(await repo.ExcluirTaxaEntregaAsync(u.IdEmpresa, centro.Id));
        // After the address rule is deleted, the three km rules remain, the inactive one included.
        Assert.Equal(3, (await repo.BuscarTaxasEntregaPorEmpresaAsync(u.IdEmpresa)).Count);
    }

    [Fact]
    public async Task TaxaPorKm_ComCep_ORecusadaPeloBanco()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        // A km rule that also carries a CEP is expected to be rejected by the database itself when
        // saved, shown as a DbUpdateException.
        var regra = new TaxaEntregaRegra
        {
            IdEmpresa = u.IdEmpresa, Tipo = TipoRegraEntrega.PorKm, Cep = "80020000", DistanciaMinKm = 0,
            DistanciaMaxKm = 5, ValorTaxaFixa = 6m, IdUsuarioCriacao = u.Id,
        };

        await Assert.ThrowsAsync<DbUpdateException>(() => new TaxaEntregaRegraRepositorio(db).SalvarAsync(regra));
    }
}
