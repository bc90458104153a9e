// Part of the stand-in for the ordering API server (see ServidorApi.cs): the order routes.
// The pedido/gerenciador/{id} routes take the order's id, as the Gerenciador sends it; pedido/{numero}
// takes the order number. The destination register (?destino=) is echoed in claims but does not
// filter: every register sees every order.
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;

namespace ZaldeLia.Stubs.Api;

public static class PedidoRotas
{
    public static void MapearPedidos(this WebApplication app, Memoria m)
    {
        // The Gerenciador (TelaPendenteImpressao) reads a bare number here.
        app.MapGet("/pedido/contar", (int status) => { lock (m) return m.Pedidos.Values.Count(p => p.Status == status); });

        app.MapGet("/pedido/gerenciador", (int pagina, int tamanhoPagina, DateTime dataInicio, DateTime dataFim, long? numero) =>
        {
            lock (m)
            {
                var lista = m.Pedidos.Values
                    .Where(p => p.DataPedidoLocal.Date >= dataInicio.Date && p.DataPedidoLocal.Date <= dataFim.Date
                        && (numero == null || (long.TryParse(p.Numero, out var n) && n == numero)))
                    .OrderByDescending(p => p.DataPedidoLocal).ToList();
                return new PedidoGerenciadorListaResponse
                {
                    Itens = lista.Skip((Math.Max(pagina, 1) - 1) * tamanhoPagina).Take(tamanhoPagina).Select(Memoria.Resumo).ToList(),
                    Total = lista.Count, Pagina = pagina, TamanhoPagina = tamanhoPagina,
                    TotalEmProcesso = lista.Count(p => p.Status == 1), TotalProcessados = lista.Count(p => p.Status == 3),
                    TotalCancelados = lista.Count(p => p.Status == 2)
                };
            }
        });
        app.MapGet("/pedido/gerenciador/{id:int}", (int id) =>
        {
            lock (m) return m.Pedidos.TryGetValue(id, out var p) ? Results.Ok(p) : Results.NotFound();
        });
        app.MapPost("/pedido/gerenciador/{id:int}/reimprimir", (int id) =>
        {
            lock (m)
            {
                if (!m.Pedidos.TryGetValue(id, out var p)) return Results.NotFound(Acao(false, "Pedido não encontrado.", 0));
                if (!p.PodeReimprimir) return Results.BadRequest(Acao(false, "Pedido cancelado não pode ser reimpresso.", p.Status));
                var r = new PedidoReimpressaoAutomationDTO { Id = m.NovoId(), IdPedido = p.Id, Numero = p.Numero, ExpiraEmUtc = DateTime.UtcNow.AddMinutes(10), Pedido = m.Json(p) };
                m.Reimpressoes[r.Id] = r;
                return Results.Ok(Acao(true, "Reimpressão solicitada.", p.Status));
            }
        });
        app.MapPost("/pedido/gerenciador/{id:int}/cancelar", (int id, CancelarPedidoGerenciadorDTO dto) =>
        {
            lock (m)
            {
                if (!m.Pedidos.TryGetValue(id, out var p)) return Results.NotFound(Acao(false, "Pedido não encontrado.", 0));
                if (!p.PodeCancelar) return Results.BadRequest(Acao(false, "Pedido já cancelado.", p.Status));
                Memoria.DefinirStatus(p, 2);
                return Results.Ok(Acao(true, "Pedido cancelado.", p.Status));
            }
        });

        // Reprint jobs the till picks up
        app.MapGet("/pedido/automation/reimpressoes", () => { lock (m) return m.Reimpressoes.Values.ToList(); });
        app.MapPost("/pedido/automation/reimpressao/{id:long}/processada", (long id, PedidoReimpressaoConfirmacaoDTO dto) => FecharReimpressao(m, id, "Reimpressão confirmada."));
        app.MapPost("/pedido/automation/reimpressao/{id:long}/erro", (long id, PedidoReimpressaoConfirmacaoDTO dto) => FecharReimpressao(m, id, "Erro registrado: " + dto.Erro));

        app.MapGet("/pedido/{numero:long}", (long numero) =>
        {
            lock (m)
            {
                var p = m.PorNumero(numero);
                return p is null ? Results.NotFound() : Results.Ok(new PedidoDto
                {
                    Id = p.Id, IdEmpresa = m.Empresa.Id, NomeCliente = p.NomeCliente, TipoEntrega = p.TipoAtendimento,
                    StatusZaldeliaAutomation = p.Status, ValorTotal = p.Total
                });
            }
        });
        // Answers both readers: the Gerenciador's PadraoResponse (Sucesso, Mensagem) and PedidoApi's
        // ReprocessarResponse (Numero, Retorno).
        app.MapPost("/pedido/{numero:long}/reprocessar", (long numero) =>
        {
            lock (m)
            {
                var p = m.PorNumero(numero);
                if (p is null || p.Status == 2)
                {
                    var erro = p is null ? "Pedido não encontrado." : "Pedido cancelado.";
                    return Results.NotFound(new { Sucesso = false, Mensagem = erro, Numero = numero, Retorno = new RetornoDto { Status = 1, Message = erro } });
                }
                Memoria.DefinirStatus(p, 1);
                LiberarClaims(m, p.Id);
                return Results.Ok(new { Sucesso = true, Mensagem = "Pedido marcado para reprocessar.", Numero = numero, Retorno = new RetornoDto { Status = 0, Message = "OK" } });
            }
        });
        app.MapPost("/pedido/{numero:long}/marcar-processado", (long numero, string? destino) =>
        {
            lock (m)
            {
                var p = m.PorNumero(numero);
                if (p is null) return Results.NotFound(new RetornoDto { Status = 1, Message = "Pedido não encontrado." });
                Memoria.DefinirStatus(p, 3);
                LiberarClaims(m, p.Id);
                return Results.Ok(new RetornoDto { Status = 0, Message = "Pedido processado." });
            }
        });
        app.MapPost("/pedido/reconciliar-nao-processados", (string? destino) =>
        {
            lock (m)
            {
                var pendentes = m.Pedidos.Values.Where(p => p.Status == 1).ToList();
                pendentes.ForEach(p => LiberarClaims(m, p.Id));
                return new RetornoDto { Status = 0, Message = $"{pendentes.Count} pedido(s) pendente(s) liberado(s)." };
            }
        });
        app.MapGet("/pedido/para-processar", (string? destino) =>
        {
            lock (m) return m.Pedidos.Values.Where(p => p.Status == 1).Select(m.Json).ToList();
        });

        // Claims: an order waiting for the till is handed to one register for two minutes at a time.
        app.MapGet("/pedido/automation/para-processar", (string? destino) =>
        {
            lock (m)
            {
                var agora = DateTime.UtcNow;
                foreach (var p in m.Pedidos.Values.Where(p => p.Status == 1 && !m.Claims.Values.Any(c => c.IdPedido == p.Id && c.ExpiraEmUtc > agora)).ToList())
                {
                    var c = new PedidoClaimDTO { ClaimId = Guid.NewGuid().ToString("N"), IdPedido = p.Id, CaixaId = destino ?? "", ExpiraEmUtc = agora.AddMinutes(2), Pedido = m.Json(p) };
                    m.Claims[c.ClaimId] = c;
                }
                return m.Claims.Values.Where(c => c.CaixaId == (destino ?? "") && c.ExpiraEmUtc > agora).ToList();
            }
        });
        app.MapPost("/pedido/automation/claim/{claimId}/recebido", (string claimId, ClaimConfirmacaoDTO dto) =>
            Claim(m, claimId, c => new ClaimConfirmacaoResponse { Success = true, Pedido = c.IdPedido, ClaimId = c.ClaimId, Status = "Recebido" }));
        app.MapPost("/pedido/automation/claim/{claimId}/processado", (string claimId, ClaimConfirmacaoDTO dto) => Claim(m, claimId, c =>
        {
            Memoria.DefinirStatus(m.Pedidos[c.IdPedido], 3);
            m.Claims.Remove(c.ClaimId);
            return new ClaimConfirmacaoResponse { Success = true, Pedido = c.IdPedido, ClaimId = c.ClaimId, Status = "Processado" };
        }));
        app.MapPost("/pedido/automation/claim/{claimId}/renovar", (string claimId, ClaimConfirmacaoDTO dto) => Claim(m, claimId, c =>
        {
            c.ExpiraEmUtc = DateTime.UtcNow.AddMinutes(2);
            return new ClaimRenovacaoResponse { Success = true, ClaimId = c.ClaimId, Status = "Renovado", ExpiraEmUtc = c.ExpiraEmUtc };
        }));
        app.MapPost("/pedido/automation/reconciliar-processado", (ReconciliarPedidoProcessadoDTO dto) =>
        {
            lock (m)
            {
                if (!m.Pedidos.TryGetValue(dto.IdPedido, out var p)) return Results.NotFound(new ReconciliarPedidoProcessadoResponse { IdPedido = dto.IdPedido, Mensagem = "Pedido não encontrado." });
                var jaProcessado = p.Status == 3;
                var claimAtualizado = m.Claims.Remove(dto.ClaimIdAnterior);
                Memoria.DefinirStatus(p, 3);
                LiberarClaims(m, p.Id);
                return Results.Ok(new ReconciliarPedidoProcessadoResponse
                {
                    Success = true, IdPedido = p.Id, ClaimId = dto.ClaimIdAnterior, JaEstavaProcessado = jaProcessado,
                    ClaimAtualizado = claimAtualizado, Status = "Processado"
                });
            }
        });
    }

    private static PedidoAcaoResponse Acao(bool ok, string mensagem, int status)
        => new() { Success = ok, Mensagem = mensagem, StatusAtual = status };

    private static IResult FecharReimpressao(Memoria m, long id, string mensagem)
    {
        lock (m)
        {
            if (!m.Reimpressoes.Remove(id, out var r)) return Results.NotFound(Acao(false, "Reimpressão não encontrada.", 0));
            return Results.Ok(Acao(true, mensagem, m.Pedidos[r.IdPedido].Status));
        }
    }

    private static void LiberarClaims(Memoria m, int idPedido)
    {
        foreach (var c in m.Claims.Values.Where(c => c.IdPedido == idPedido).ToList()) m.Claims.Remove(c.ClaimId);
    }

    /// <summary>A claim that is unknown or past its time is refused with 409.</summary>
    private static IResult Claim<T>(Memoria m, string claimId, Func<PedidoClaimDTO, T> acao)
    {
        lock (m)
        {
            if (!m.Claims.TryGetValue(claimId, out var c) || c.ExpiraEmUtc <= DateTime.UtcNow)
                return Results.Conflict(new ClaimConfirmacaoResponse { Success = false, ClaimId = claimId, Status = "Expirado", Mensagem = "Claim inexistente ou expirado." });
            return Results.Ok(acao(c));
        }
    }
}
