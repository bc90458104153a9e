/*
 * Starts the ordering API server in process for each test, configured by command-line style
 * arguments with a login, a company id and a trade name. The Core client classes then drive it as
 * the Gerenciador does. InitializeAsync runs before every test and DisposeAsync after it, so no
 * server, client or token is shared between tests.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Stubs.Api;

namespace ZaldeLia.Tests.Api;

/// <summary>
/// Core's API client classes, used as the Gerenciador uses them, against the ordering-API stand-in
/// (stubs/ZaldeLiaApi), which each test starts on its own loopback port.
/// </summary>
public sealed class ApiClienteTests : IAsyncLifetime
{
    /// <summary>
    /// The same credentials become the server's only valid login and the ones EntrarAsync sends, so
    /// any other password is answered with 401.
    /// </summary>
    private const string Usuario = "gerente", Senha = "senha-de-teste";
    private const int IdEmpresa = 7;
    private WebApplication _servidor = null!;
    private ApiHttp _api = null!;

    public async Task InitializeAsync()
    {
        // Port 0 asks the OS for a free port, so tests running in parallel do not collide. The
        // real address is known only after StartAsync, which is why NovoCliente is called after
        // it.
        _servidor = ServidorApi.Criar(new[]
        {
            "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default", "Warning",
            "--Usuario", Usuario, "--Senha", Senha, "--Empresa:Id", $"{IdEmpresa}", "--Empresa:NomeFantasia", "Cantina Teste"
        });
        await _servidor.StartAsync();
        _api = NovoCliente();
    }

    public async Task DisposeAsync()
    {
        _api.Dispose();
        await _servidor.DisposeAsync();
    }

    // As MainWindow.GetApi builds it; a loopback address turns the certificate check off there.
    private ApiHttp NovoCliente() => new(new ApiClientOptions
    {
        BaseUrl = _servidor.Urls.First(), IgnoreServerCertificate = true, TimeoutSeconds = 30
    });

    // As TelaLogin does: Basic login, then the token and the company header on the client.
    private async Task EntrarAsync()
    {
        var login = await _api.LoginBasicAsync(Usuario, Senha);
        Assert.True(login.Success, login.Error);
        // The token and the company header stay on the client, so they go with every later call
        // made through it or through the PedidoApi and EmpresaApi wrappers built on it.
        _api.SetBearer(login.Data.Token);
        _api.SetEmpresaIdHeader(login.Data.Empresa);
    }

    [Fact]
    public async Task Login_da_o_token_e_a_empresa_e_sem_token_a_chamada_e_recusada()
    {
        var errado = await _api.LoginBasicAsync(Usuario, "outra");
        Assert.False(errado.Success);
        Assert.Equal(HttpStatusCode.Unauthorized, errado.StatusCode);

        // requerAutenticacao: false sends the call with no token, and the server must answer 401.
        var semToken = await _api.GetAsync<int>("pedido/contar?status=1", requerAutenticacao: false);
        Assert.Equal(HttpStatusCode.Unauthorized, semToken.StatusCode);

        var login = await _api.LoginBasicAsync(Usuario, Senha);
        Assert.True(login.Success, login.Error);
        Assert.Equal(IdEmpresa, login.Data.Empresa);
        Assert.False(string.IsNullOrWhiteSpace(login.Data.Token));

        // TelaPendenteImpressao counts the orders in process (status 1) and reads a bare number.
        var contagem = await _api.GetAsync<int>($"pedido/contar?status=1&idEmpresa={IdEmpresa}");
        Assert.True(contagem.Success, contagem.Error);
        Assert.Equal(1, contagem.Data);

        var empresa = await new EmpresaApi(_api).ObterPorIdAsync(login.Data.Empresa);
        Assert.Equal("Cantina Teste", empresa.Data?.NomeFantasia);
    }

    [Fact]
    public async Task Pedidos_sao_listados_lidos_reimpressos_e_cancelados()
    {
        await EntrarAsync();
        var pedidos = new PedidoApi(_api);

        // Lists today's orders with no number filter, page 1 with 20 per page; the starting data
        // holds two.
        var lista = await pedidos.ListarGerenciadorAsync(DateTime.Today, DateTime.Today, null, 1, 20);
        Assert.True(lista.Success, lista.Error);
        Assert.Equal(2, lista.Data.Total);
        var pedido = lista.Data.Itens.Single(p => p.Numero == "1002");

        var detalhe = await pedidos.ObterDetalheGerenciadorAsync(pedido.Id);
        Assert.Equal("Bruno Lima", detalhe.Data?.NomeCliente);
        Assert.NotEmpty(detalhe.Data!.Itens);

        var reimpressao = await pedidos.ReimprimirGerenciadorAsync(pedido.Id);
        // Success covers the HTTP call and Data.Success the outcome reported in the body, so both
        // must hold.
        Assert.True(reimpressao.Success && reimpressao.Data.Success, reimpressao.Error);
        Assert.Equal("1002", Assert.Single((await pedidos.ObterReimpressoesPendentesAsync()).Data).Numero);

        var cancelamento = await pedidos.CancelarGerenciadorAsync(pedido.Id, new CancelarPedidoGerenciadorDTO { Motivo = "Teste" });
        Assert.True(cancelamento.Success, cancelamento.Error);
        // A second cancellation of the same order, this time with no reason, must be refused.
        Assert.False((await pedidos.CancelarGerenciadorAsync(pedido.Id, new CancelarPedidoGerenciadorDTO())).Success);

        // Filtering by number 1002 returns only the cancelled order, which can no longer be
        // cancelled and is counted in TotalCancelados.
        lista = await pedidos.ListarGerenciadorAsync(DateTime.Today, DateTime.Today, 1002, 1, 20);
        var cancelado = Assert.Single(lista.Data.Itens);
        Assert.False(cancelado.PodeCancelar);
        Assert.Equal(1, lista.Data.TotalCancelados);
    }
}
