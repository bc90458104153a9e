using System.Net;
using Microsoft.AspNetCore.Builder;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Stubs.Api;
using static ZaldeLia.Core.DTOs.API.MonitoramentoDtos;

namespace ZaldeLia.Tests.Api;

/// <summary>
/// Core's API client classes, used as the Gerenciador uses them, against the ordering-API stand-in
/// (stubs/ZaldeLiaApi), which each test starts on its own loopback port.
/// </summary>
public sealed class ApiClienteTests : IAsyncLifetime
{
    private const string Usuario = "gerente", Senha = "senha-de-teste", Chave = "chave-de-teste";
    private const int IdEmpresa = 7;
    private WebApplication _servidor = null!;
    private ApiHttp _api = null!;

    public async Task InitializeAsync()
    {
        _servidor = ServidorApi.Criar(new[]
        {
            "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default", "Warning",
            "--Usuario", Usuario, "--Senha", Senha, "--AutomationKey", Chave,
            "--Empresa:Id", $"{IdEmpresa}", "--Empresa:NomeFantasia", "Cantina Teste",
            "--Versoes:0:Nome", "ZaldeLia.Gerenciador", "--Versoes:0:Canal", "estavel",
            "--Versoes:0:Versao", "2.1.0", "--Versoes:0:Ativo", "true"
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
    private ApiHttp NovoCliente(string chave = "") => new(new ApiClientOptions
    {
        BaseUrl = _servidor.Urls.First(), IgnoreServerCertificate = true, TimeoutSeconds = 30, AutomationKey = chave
    });

    // As TelaLogin does: Basic login, then the token and the company header on the client.
    private async Task EntrarAsync()
    {
        var login = await _api.LoginBasicAsync(Usuario, Senha);
        Assert.True(login.Success, login.Error);
        _api.SetBearer(login.Data.Token);
        _api.SetEmpresaIdHeader(login.Data.Empresa);
    }

    [Fact]
    public async Task Login_da_o_token_e_a_empresa_e_sem_token_a_chamada_e_recusada()
    {
        var errado = await _api.LoginBasicAsync(Usuario, "outra");
        Assert.False(errado.Success);
        Assert.Equal(HttpStatusCode.Unauthorized, errado.StatusCode);

        var semToken = await _api.GetAsync<int>("pedido/contar?status=0", requerAutenticacao: false);
        Assert.Equal(HttpStatusCode.Unauthorized, semToken.StatusCode);

        var login = await _api.LoginBasicAsync(Usuario, Senha);
        Assert.True(login.Success, login.Error);
        Assert.Equal(IdEmpresa, login.Data.Empresa);
        Assert.False(string.IsNullOrWhiteSpace(login.Data.Token));

        // TelaPendenteImpressao reads the count as a bare number.
        var contagem = await _api.GetAsync<int>($"pedido/contar?status=0&idEmpresa={IdEmpresa}");
        Assert.True(contagem.Success, contagem.Error);
        Assert.Equal(1, contagem.Data);

        var empresa = await new EmpresaApi(_api).ObterPorIdAsync(login.Data.Empresa);
        Assert.Equal("Cantina Teste", empresa.Data?.NomeFantasia);
    }

    [Fact]
    public async Task A_chave_da_automacao_vale_so_nas_rotas_que_a_preferem()
    {
        using var automacao = NovoCliente(Chave);

        var caixas = await new EmpresaCaixaApi(automacao).ListarAsync(IdEmpresa);
        Assert.True(caixas.Success, caixas.Error);

        // Version look-ups go with the user's token, which this client does not have.
        var versao = await new VersaoApi(automacao).CheckAsync("ZaldeLia.Gerenciador", "estavel", "1.0.0");
        Assert.False(versao.Success);
    }

    [Fact]
    public async Task Pedidos_sao_listados_lidos_reimpressos_e_cancelados()
    {
        await EntrarAsync();
        var pedidos = new PedidoApi(_api);

        var lista = await pedidos.ListarGerenciadorAsync(DateTime.Today, DateTime.Today, null, 1, 20);
        Assert.True(lista.Success, lista.Error);
        Assert.Equal(2, lista.Data.Total);
        var pedido = lista.Data.Itens.Single(p => p.Numero == "1002");

        var detalhe = await pedidos.ObterDetalheGerenciadorAsync(pedido.Id);
        Assert.Equal("Bruno Lima", detalhe.Data?.NomeCliente);
        Assert.NotEmpty(detalhe.Data!.Itens);

        var reimpressao = await pedidos.ReimprimirGerenciadorAsync(pedido.Id);
        Assert.True(reimpressao.Success && reimpressao.Data.Success, reimpressao.Error);
        Assert.Equal("1002", Assert.Single((await pedidos.ObterReimpressoesPendentesAsync()).Data).Numero);

        var cancelamento = await pedidos.CancelarGerenciadorAsync(pedido.Id, new CancelarPedidoGerenciadorDTO { Motivo = "Teste" });
        Assert.True(cancelamento.Success, cancelamento.Error);
        Assert.False((await pedidos.CancelarGerenciadorAsync(pedido.Id, new CancelarPedidoGerenciadorDTO())).Success);

        lista = await pedidos.ListarGerenciadorAsync(DateTime.Today, DateTime.Today, 1002, 1, 20);
        var cancelado = Assert.Single(lista.Data.Itens);
        Assert.False(cancelado.PodeCancelar);
        Assert.Equal(1, lista.Data.TotalCancelados);
    }

    [Fact]
    public async Task Caixas_sao_salvos_listados_inativados_e_ativados()
    {
        await EntrarAsync();
        var caixas = new EmpresaCaixaApi(_api);

        var salvo = await caixas.SalvarAsync(new EmpresaCaixaSalvarDto { IdEmpresa = IdEmpresa, Codigo = "CX1", Nome = "Balcão", Ativo = true, UsaAutomation = true });
        Assert.Equal(0, salvo.Data?.Status);

        var caixa = Assert.Single((await caixas.ListarAsync(IdEmpresa)).Data);
        Assert.Equal(("CX1", "Balcão", true), (caixa.Codigo, caixa.Nome, caixa.Ativo));

        Assert.Equal(0, (await caixas.InativarAsync(caixa.Id)).Data?.Status);
        Assert.False(Assert.Single((await caixas.ListarAsync(IdEmpresa)).Data).Ativo);

        Assert.Equal(0, (await caixas.AtivarAsync(caixa.Id)).Data?.Status);
        Assert.True(Assert.Single((await caixas.ListarAsync(IdEmpresa)).Data).Ativo);
    }

    [Fact]
    public async Task Horarios_da_semana_e_dias_especiais_sao_salvos_lidos_editados_e_removidos()
    {
        await EntrarAsync();
        var atendimento = new AtendimentoApi(_api);

        var semana = (await atendimento.ObterSemanaAsync()).Data;
        var segunda = semana.Dias.Single(d => d.DiaSemana == 2);
        segunda.Abre = true;
        segunda.Horarios.Add(new AtendimentoHorarioViewModel { HoraInicio = new TimeSpan(18, 0, 0), HoraFim = new TimeSpan(23, 30, 0) });
        Assert.True((await atendimento.SalvarSemanaAsync(semana)).Success);
        var lida = (await atendimento.ObterSemanaAsync()).Data.Dias.Single(d => d.DiaSemana == 2);
        Assert.True(lida.Abre);
        Assert.Equal(new TimeSpan(23, 30, 0), Assert.Single(lida.Horarios).HoraFim);

        var natal = new CalendarioAtendimentoViewModel { DataEspecifica = new DateTime(2030, 12, 25), Abre = false, Motivo = "Natal" };
        Assert.True((await atendimento.CriarEspecialAsync(natal)).Success);
        var id = Assert.Single((await atendimento.ObterEspeciaisAsync()).Data.Itens).Id;

        natal.Motivo = "Feriado de Natal";
        Assert.True((await atendimento.EditarEspecialAsync(id, natal)).Success);
        Assert.Equal("Feriado de Natal", (await atendimento.ObterEspecialAsync(id)).Data?.Motivo);

        Assert.True((await atendimento.RemoverEspecialAsync(id)).Success);
        Assert.Empty((await atendimento.ObterEspeciaisAsync()).Data.Itens);
    }

    [Fact]
    public async Task O_modelo_de_comprovante_vem_pela_largura_da_bobina()
    {
        await EntrarAsync();
        var modelos = new TemplateComprovanteApi(_api);

        var modelo = await modelos.ObterAtivoAsync(IdEmpresa, 80);
        Assert.Equal(80, modelo.Data?.LarguraMm);
        Assert.Contains("\"ops\"", modelo.Data!.ConteudoDelta);
        Assert.False((await modelos.ObterAtivoAsync(IdEmpresa, 70)).Success);
    }

    [Fact]
    public async Task Heartbeat_e_busca_de_comandos()
    {
        await EntrarAsync();
        var monitoramento = new MonitoramentoApi(_api);
        var instalacao = Guid.NewGuid();

        var hb = await monitoramento.HeartbeatAsync(new HeartbeatRequestDto { InstallId = instalacao, EmpresaId = IdEmpresa, Hostname = "CAIXA-01", VersaoAtual = "1.2.0" });
        Assert.Equal(instalacao, hb.Data?.InstallIdCanonico);
        Assert.Equal("CAIXA-01", Assert.Single((await monitoramento.ObterRolloutAsync(IdEmpresa)).Data).Hostname);

        // Queued as the server's operators would, through the stand-in's own route.
        await _api.PostAsync<MonitoramentoComandoDto, MonitoramentoComandoDto>("monitoramento/comandos", new MonitoramentoComandoDto { MonitoramentoLocalId = instalacao, Tipo = "ReiniciarAutomation" });
        var poll = new MonitoramentoComandoPollRequestDto { InstallId = instalacao, Hostname = "CAIXA-01", EmpresaId = IdEmpresa };
        var comando = Assert.Single((await monitoramento.PollComandosAsync(poll)).Data.ComandosPendentes);
        Assert.Equal("ReiniciarAutomation", comando.Tipo);

        var status = await monitoramento.AtualizarComandoAsync(comando.Id, new MonitoramentoComandoStatusRequestDto { InstallId = instalacao, RequestId = comando.RequestId, Status = "Concluido", EmpresaId = IdEmpresa });
        Assert.True(status.Data?.Ok, status.Error);
        Assert.Empty((await monitoramento.PollComandosAsync(poll)).Data.ComandosPendentes);
    }

    [Fact]
    public async Task A_versao_local_e_comparada_com_a_do_servidor()
    {
        await EntrarAsync();
        var versoes = new VersaoApi(_api);

        var check = await versoes.CheckAsync("ZaldeLia.Gerenciador", "estavel", "1.9.3");
        Assert.True(check.Data?.TemAtualizacao, check.Error);
        Assert.Equal("2.1.0", check.Data!.VersaoServidor);
        Assert.Equal("2.1.0", (await versoes.ObterUltimaAsync("ZaldeLia.Gerenciador", "estavel")).Data?.Versao);
    }
}
