// Stand-in for the ordering API server that the Gerenciador and Core's API client classes
// (001_ZaldeLiaCore/src/DTOs/API) call. That server is not in this repository, and since it sends
// commands to the machines it watches it is not rebuilt: this plain app answers the same routes on
// loopback, keeping what the calls send in memory (Memoria.cs), with Core's own DTO types.
// POST login takes Basic credentials (Usuario and Senha from configuration: appsettings.json or
// --Usuario/--Senha) and gives a bearer token and the company id; every other route wants that
// token, or the X-ZaldeLia-Automation-Key header when AutomationKey is configured.
// POST monitoramento/comandos is the stand-in's own: it queues a command, as the real server's
// operators do, so that a command poll has something to hand out.
// Start: dotnet run --project stubs/ZaldeLiaApi --urls http://127.0.0.1:7165
using System.Collections.Concurrent;
using System.Text;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.DTOs.API.Response;
using ZaldeLia.Core.ViewModels;
using EmpresaCaixa = ZaldeLia.Entidades.Pedido.EmpresaCaixa;
using static ZaldeLia.Core.DTOs.API.MonitoramentoDtos;

namespace ZaldeLia.Stubs.Api;

public static class ServidorApi
{
    public static void Main(string[] args) => Criar(args).Run();

    public static WebApplication Criar(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var app = builder.Build();
        var cfg = app.Configuration;
        var m = new Memoria(cfg);
        var tokens = new ConcurrentDictionary<string, bool>();

        app.Use(async (ctx, next) =>
        {
            var auth = ctx.Request.Headers.Authorization.ToString();
            var chave = ctx.Request.Headers["X-ZaldeLia-Automation-Key"].ToString();
            if (ctx.Request.Path.Equals("/login", StringComparison.OrdinalIgnoreCase)
                || (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && tokens.ContainsKey(auth[7..].Trim()))
                || (chave.Length > 0 && chave == cfg["AutomationKey"]))
                await next();
            else
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
        });

        app.MapPost("/login", (HttpRequest req) =>
        {
            var auth = req.Headers.Authorization.ToString();
            string par;
            try { par = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..].Trim())) : ""; }
            catch (FormatException) { par = ""; }
            if (string.IsNullOrEmpty(cfg["Usuario"]) || par != $"{cfg["Usuario"]}:{cfg["Senha"]}")
                return Results.Unauthorized();
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = true;
            return Results.Ok(new LoginResponse { Retorno = new Detalhes { Status = 0, Message = "OK" }, Empresa = m.Empresa.Id, Token = token });
        });

        // EmpresaApi reads EmpresaResponse, the Gerenciador's screens their own EmpresaDto: the same fields.
        app.MapGet("/empresa/{id:int}", (int id) => id == m.Empresa.Id ? Results.Ok(m.Empresa) : Results.NotFound());

        app.MapearPedidos(m);

        // Registers
        app.MapGet("/empresa-caixa/listar/{idEmpresa:int}", (int idEmpresa) =>
        {
            lock (m) return m.Caixas.Values.Where(c => c.IdEmpresa == idEmpresa).OrderBy(c => c.Ordem).ThenBy(c => c.Id).ToList();
        });
        app.MapPost("/empresa-caixa/salvar", (EmpresaCaixaSalvarDto dto) =>
        {
            lock (m)
            {
                EmpresaCaixa? c;
                if (dto.Id == 0) m.Caixas[(c = new EmpresaCaixa { Id = m.NovoId() }).Id] = c;
                else if (!m.Caixas.TryGetValue(dto.Id, out c)) return Results.NotFound(new Detalhes { Status = 1, Message = "Caixa não encontrado." });
                else c.DataAlteracao = DateTime.Now;
                (c.IdEmpresa, c.Codigo, c.Nome, c.Ativo, c.UsaAutomation, c.Ordem) = (dto.IdEmpresa, dto.Codigo, dto.Nome, dto.Ativo, dto.UsaAutomation, dto.Ordem);
                return Results.Ok(new Detalhes { Status = 0, Message = "Caixa salvo." });
            }
        });
        app.MapPost("/empresa-caixa/{id:int}/ativar", (int id) => AtivarCaixa(m, id, true));
        app.MapPost("/empresa-caixa/{id:int}/inativar", (int id) => AtivarCaixa(m, id, false));

        // Opening hours
        app.MapGet("/atendimento/status", () => { lock (m) return m.Status(); });
        app.MapGet("/atendimento/semana", () => { lock (m) return m.Semana; });
        app.MapPut("/atendimento/semana", (DiaAtendimentoSemanalViewModel semana) =>
        {
            semana.IdEmpresa = m.Empresa.Id;
            lock (m) m.Semana = semana;
            return new { Success = true };
        });
        app.MapGet("/atendimento/especiais", () =>
        {
            lock (m) return new CalendarioAtendimentoViewModel { IdEmpresa = m.Empresa.Id, Itens = m.Especiais.Values.OrderBy(e => e.DataEspecifica).ToList() };
        });
        app.MapGet("/atendimento/especiais/{id:int}", (int id) =>
        {
            lock (m) return m.Especiais.TryGetValue(id, out var e) ? Results.Ok(e) : Results.NotFound();
        });
        app.MapPost("/atendimento/especiais", (CalendarioAtendimentoViewModel vm) =>
        {
            lock (m) return Results.Ok(m.Especiais[vm.Id = m.NovoId()] = Especial(vm));
        });
        app.MapPut("/atendimento/especiais/{id:int}", (int id, CalendarioAtendimentoViewModel vm) =>
        {
            vm.Id = id;
            lock (m) return m.Especiais.ContainsKey(id) ? Results.Ok(m.Especiais[id] = Especial(vm)) : Results.NotFound();
        });
        app.MapDelete("/atendimento/especiais/{id:int}", (int id) =>
        {
            lock (m) return m.Especiais.Remove(id) ? Results.Ok(new { Success = true }) : Results.NotFound();
        });
        app.MapPost("/atendimento/link/desativar-agora", () => Link(m, true, "Pedidos online desativados para hoje."));
        app.MapPost("/atendimento/link/reativar-agora", () => Link(m, false, "Pedidos online reativados."));

        // Receipt templates, by company and paper width
        app.MapGet("/template-comprovante/por-empresa-bobina/{idEmpresa:int}/{mm:int}", (int idEmpresa, int mm) => Template(m, idEmpresa, mm));
        app.MapGet("/template-comprovante/ativo/{idEmpresa:int}/{mm:int}", (int idEmpresa, int mm) => Template(m, idEmpresa, mm));

        // Monitoring
        app.MapPost("/monitoramento/heartbeat", (HeartbeatRequestDto hb) =>
        {
            lock (m) { m.Heartbeats[hb.InstallId] = hb; m.UltimoHeartbeat[hb.InstallId] = DateTimeOffset.UtcNow; }
            return new HeartbeatResponseDto { CheckIntervalHintSeconds = 60, InstallIdCanonico = hb.InstallId, Rollout = new RolloutHintDto { Permitido = true } };
        });
        app.MapPost("/monitoramento/log", (MonitorLogRequestDto log) =>
        {
            lock (m) m.Logs.Add(log);
            return new OkResponseDto();
        });
        app.MapGet("/monitoramento/rollout", (int empresaId) =>
        {
            lock (m) return m.Heartbeats.Values.Where(h => h.EmpresaId == empresaId).Select((h, i) => new RolloutItemDto
            {
                InstallId = h.InstallId, Hostname = h.Hostname, IpMaquina = h.IpMaquina, VersaoAtual = h.VersaoAtual,
                Status = h.Status, UltimoHeartbeat = m.UltimoHeartbeat[h.InstallId], Ordem = i + 1
            }).ToList();
        });
        app.MapPost("/monitoramento/comandos", (MonitoramentoComandoDto c) =>
        {
            (c.Id, c.Status, c.RequestId, c.CriadoEmUtc, c.ExpiraEmUtc) = (0, "Pendente", Guid.NewGuid().ToString("N"), DateTime.UtcNow, DateTime.UtcNow.AddMinutes(10));
            lock (m) m.Comandos[c.Id = m.NovoId()] = c;
            return c;
        });
        app.MapPost("/monitoramento/comandos/poll", (MonitoramentoComandoPollRequestDto req) =>
        {
            lock (m) return new MonitoramentoComandoPollResponseDto
            {
                InstallIdCanonico = req.InstallId,
                ComandosPendentes = m.Comandos.Values.Where(c => c.MonitoramentoLocalId == req.InstallId && c.Status == "Pendente" && c.ExpiraEmUtc > DateTime.UtcNow).ToList()
            };
        });
        app.MapPost("/monitoramento/comandos/{id:long}/status", (long id, MonitoramentoComandoStatusRequestDto req) =>
        {
            lock (m)
            {
                if (!m.Comandos.TryGetValue(id, out var c) || c.RequestId != req.RequestId) return Results.NotFound(new OkResponseDto { Ok = false });
                c.Status = req.Status;
                return Results.Ok(new OkResponseDto());
            }
        });

        // Versions
        app.MapGet("/versao/ultima", (string nome, string canal) => Ultima(m, nome, canal) is { } v ? Results.Ok(v) : Results.NotFound());
        app.MapGet("/versao/check", (string nome, string canal, string? versaoLocal) =>
        {
            var v = Ultima(m, nome, canal);
            return new VersaoCheckResponse
            {
                TemAtualizacao = v != null && Versao(v.Versao) > Versao(versaoLocal), VersaoLocal = versaoLocal, VersaoServidor = v?.Versao,
                Canal = canal, UrlPacoteZip = v?.UrlPacoteZip, Observacao = v?.Observacao
            };
        });

        return app;
    }

    private static IResult AtivarCaixa(Memoria m, int id, bool ativo)
    {
        lock (m)
        {
            if (!m.Caixas.TryGetValue(id, out var c)) return Results.NotFound(new Detalhes { Status = 1, Message = "Caixa não encontrado." });
            (c.Ativo, c.DataAlteracao) = (ativo, DateTime.Now);
            return Results.Ok(new Detalhes { Status = 0, Message = ativo ? "Caixa ativado." : "Caixa inativado." });
        }
    }

    private static CalendarioAtendimentoItemViewModel Especial(CalendarioAtendimentoViewModel vm) => new()
    {
        Id = vm.Id, DataEspecifica = vm.DataEspecifica.Date, Abre = vm.Abre, Motivo = vm.Motivo, Origem = "Gerenciador",
        Horarios = vm.Abre ? vm.Horarios : new()
    };

    private static AtendimentoLinkAcaoResponse Link(Memoria m, bool fechar, string mensagem)
    {
        lock (m)
        {
            m.FechadoManual = fechar;
            return new AtendimentoLinkAcaoResponse { Success = true, Mensagem = mensagem, Status = m.Status() };
        }
    }

    private static IResult Template(Memoria m, int idEmpresa, int mm)
        => idEmpresa == m.Empresa.Id && m.Templates.TryGetValue(mm, out var t) ? Results.Ok(t) : Results.NotFound();

    private static VersaoProdDto? Ultima(Memoria m, string nome, string canal)
        => m.Versoes.Where(v => v.Ativo && v.Nome.Equals(nome, StringComparison.OrdinalIgnoreCase) && v.Canal.Equals(canal, StringComparison.OrdinalIgnoreCase))
            .MaxBy(v => Versao(v.Versao));

    private static Version Versao(string? texto) => Version.TryParse(texto, out var v) ? v : new Version(0, 0);
}
