/*
 * Tests store customers and their orders across two companies: customers are added and updated,
 * then read through a new context to check that lookups are limited to the company and to the
 * customer who placed the order.
 */
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Cliente;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Tests.Dados;

public class ClienteLojaEPedidosTests
{
    [Fact]
    public async Task ClientesDaLoja_CadaUmVeSoSeusPedidosComItensSomados()
    {
        using var db = BancoDeTeste.Criar();
        var u = await Semente.EmpresaComUsuarioAsync(db);
        var outra = await Semente.EmpresaComUsuarioAsync(db, nome: "Lanchonete");
        var grupo = await Semente.GrupoAsync(db, u, "PZ", "Pizzas");
        var calabresa = await Semente.ProdutoAsync(db, u, grupo, "P1", "Calabresa", 30m);
        var clientes = new ClienteLojaRepositorio(db);
        var maria = await clientes.AdicionarAsync(new ClienteLoja { IdEmpresa = u.IdEmpresa, Nome = "Maria", Email = "maria@example.com", ProvedorUsuarioId = "g-1" });
        var joao = await clientes.AdicionarAsync(new ClienteLoja { IdEmpresa = u.IdEmpresa, Nome = "João", Email = "joao@example.com", ProvedorUsuarioId = "g-2" });
        maria.Telefone = "41999990000";
        await clientes.AtualizarAsync(maria);

        // Builds an order with one item per quantity given, each priced at 30 with Calabresa as
        // its only flavour; the order total is 30 times the sum of the quantities.
        Pedido Pedido(ClienteLoja c, DateTime data, params int[] quantidades) => new()
        {
            IdEmpresa = u.IdEmpresa, IdClienteLoja = c.Id, DataPedido = data, FormaPagamento = "Pix", TipoEntrega = "Entrega",
            ValorTotal = 30m * quantidades.Sum(), IdUsuarioCriacao = u.Id,
            Itens = quantidades.Select(q => new PedidoItem
            {
                IdGrupo = grupo.Id, NomeGrupo = grupo.Nome, Quantidade = q, ValorUnitario = 30m, ValorTotal = 30m * q,
                Sabores = { new PedidoItemProduto { IdProduto = calabresa.Id } },
            }).ToList(),
        };
        // Maria gets one order from yesterday with items of 2 and 3 and one from today with 1;
        // João gets one order with 4.
        db.Pedidos.AddRange(Pedido(maria, DateTime.UtcNow.AddDays(-1), 2, 3), Pedido(maria, DateTime.UtcNow, 1), Pedido(joao, DateTime.UtcNow, 4));
        await db.SaveChangesAsync();

        using var req = db.NovoContexto();
        var leitura = new ClienteLojaRepositorio(req);
        Assert.Equal("41999990000", (await leitura.BuscarPorGoogleAsync(u.IdEmpresa, "g-1"))!.Telefone);
        // The same provider id under another company must not find Maria, nor may her id with the
        // other company.
        Assert.Null(await leitura.BuscarPorGoogleAsync(outra.IdEmpresa, "g-1"));
        Assert.Null(await leitura.BuscarPorIdAsync(maria.Id, outra.IdEmpresa));

        var pedidos = new PedidoClienteRepositorio(req);
        var meus = await pedidos.ListarMeusPedidosAsync(u.IdEmpresa, maria.Id);
        // The expected list is newest first, with item quantities summed per order: today's order
        // gives 1, and yesterday's gives 2 + 3 = 5.
        Assert.Equal(new[] { 1, 5 }, meus.Select(p => p.QuantidadeItens));
        var detalhe = (await pedidos.BuscarDetalhesPedidoClienteAsync(u.IdEmpresa, maria.Id, meus[1].IdPedido))!;
        Assert.All(detalhe.Itens, i => Assert.Equal("Calabresa", i.Sabores.Single().Produto.Nome));
        // João asking for Maria's order gets null, so the detail query is limited to the
        // customer's own orders.
        Assert.Null(await pedidos.BuscarDetalhesPedidoClienteAsync(u.IdEmpresa, joao.Id, meus[1].IdPedido));
    }
}
