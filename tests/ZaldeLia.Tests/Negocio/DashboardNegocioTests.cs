/*
 * Tests the dashboard service's day totals, hourly series and export for an administrator. Orders
 * are given local Sao Paulo times and stored in UTC. One order is placed a minute before local
 * midnight, so it belongs to the previous day and is excluded.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.Extensions.Logging.Abstractions;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Negocio.Servicos;
using ZaldeLia.Tests.Dados;

namespace ZaldeLia.Tests.Negocio;

public class DashboardNegocioTests
{
    [Fact]
    public async Task Soma_os_pedidos_do_dia_local_e_exporta_as_linhas()
    {
        using var db = BancoDeTeste.Criar();
        var admin = await Semente.EmpresaComUsuarioAsync(db, TipoUsuario.Administrador);
        var tz = TimeZoneInfo.FindSystemTimeZoneById("America/Sao_Paulo");
        var hoje = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tz).Date;
        Pedido NovoPedido(DateTime local, int status, decimal valor, string? cpf = null) => new()
        {
            IdEmpresa = admin.IdEmpresa, IdUsuarioCriacao = admin.Id, FormaPagamento = "Pix", TipoEntrega = "Entrega",
            NomeCliente = "Ana", TelefoneCliente = "13999990000", CpfCliente = cpf, StatusZaldeliaAutomation = status,
            ValorTotal = valor, DataPedido = TimeZoneInfo.ConvertTimeToUtc(local, tz)
        };
        // Orders at 10:15 and 10:30 share hour 10, one is at 21:00, and the 99 order falls
        // yesterday. In the counts and export labels, status 3 is delivered, 1 is in process and 2
        // is cancelled.
        db.AddRange(NovoPedido(hoje.AddHours(10.25), 3, 50m, ""), NovoPedido(hoje.AddHours(10.5), 1, 30m, "12345678901"),
            NovoPedido(hoje.AddHours(21), 2, 20m), NovoPedido(hoje.AddMinutes(-1), 3, 99m));
        await db.SaveChangesAsync();
        var negocio = new DashboardNegocio(db.NovoContexto(), NullLogger<DashboardNegocio>.Instance);
        // The filter text is padded and lower-case, yet the result reports 'Hoje', so it is
        // trimmed and matched regardless of case.
        var filtro = new DashboardFiltroDTO { TipoConsulta = " hoje " };

        var dados = await negocio.BuscarDadosAsync(admin.IdEmpresa, filtro, "America/Sao_Paulo");
        Assert.Equal(("Hoje", 3, 1, 1, 1), (dados.TipoConsulta, dados.TotalPedidos, dados.PedidosEmProcesso, dados.PedidosEntregues, dados.PedidosCancelados));
        // 50 received (delivered), 30 to receive (in process) and 20 cancelled. The 99 from
        // yesterday is absent.
        Assert.Equal((50m, 30m, 20m), (dados.ValorRecebido, dados.ValorAReceber, dados.ValorCancelado));
        // There are 24 hourly slots. Hour 10 sums 50 + 30 = 80 from 2 orders. Hour 21 holds the
        // cancelled 20, so cancelled orders still count in the series.
        Assert.Equal((24, 80m, 2, 20m), (dados.Faturamento.Count, dados.Faturamento[10], dados.QuantidadePedidosSerie[10], dados.Faturamento[21]));

        var export = await negocio.ExportarAsync(admin.IdEmpresa, filtro, "America/Sao_Paulo");
        Assert.Equal(new[] { "Entregue", "Em processo", "Cancelado" }, export.Pedidos.Select(p => p.Status));
        var primeira = export.Pedidos[0];
        // An empty CPF is exported as null, and the date is shown in local time as yyyy-MM-dd
        // HH:mm.
        Assert.Equal((null, 50m, $"{hoje:yyyy-MM-dd} 10:15"), (primeira.Cpf, primeira.Valor, primeira.Data));
        Assert.Equal("12345678901", export.Pedidos[1].Cpf);

        // An unknown time zone id makes the query throw.
        await Assert.ThrowsAsync<InvalidOperationException>(() => negocio.BuscarDadosAsync(admin.IdEmpresa, filtro, "Marte/Olimpo"));
    }
}
