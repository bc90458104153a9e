// Part of the stand-in for the ordering API server (see ServidorApi.cs): what it keeps in memory.
// Nothing is written anywhere; a restart starts again from the demo data below.
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.DTOs.API.Response;
using ZaldeLia.Core.ViewModels;
using EmpresaCaixa = ZaldeLia.Entidades.Pedido.EmpresaCaixa;

namespace ZaldeLia.Stubs.Api;

public sealed class Memoria
{
    public EmpresaResponse Empresa { get; }
    public Dictionary<int, PedidoGerenciadorDetalheDTO> Pedidos { get; } = new();
    public Dictionary<long, PedidoReimpressaoAutomationDTO> Reimpressoes { get; } = new();
    public Dictionary<string, PedidoClaimDTO> Claims { get; } = new();
    public Dictionary<int, EmpresaCaixa> Caixas { get; } = new();
    public DiaAtendimentoSemanalViewModel Semana { get; set; }
    public Dictionary<int, CalendarioAtendimentoItemViewModel> Especiais { get; } = new();
    public bool FechadoManual { get; set; }
    public Dictionary<int, EmpresaTemplateComprovanteDTO> Templates { get; } = new();
    public Dictionary<Guid, MonitoramentoDtos.HeartbeatRequestDto> Heartbeats { get; } = new();
    public Dictionary<Guid, DateTimeOffset> UltimoHeartbeat { get; } = new();
    public List<MonitoramentoDtos.MonitorLogRequestDto> Logs { get; } = new();
    public Dictionary<long, MonitoramentoDtos.MonitoramentoComandoDto> Comandos { get; } = new();
    public List<VersaoProdDto> Versoes { get; }
    private int _ultimoId = 100;

    public int NovoId() => ++_ultimoId;

    public Memoria(IConfiguration cfg)
    {
        Empresa = cfg.GetSection("Empresa").Get<EmpresaResponse>() ?? new EmpresaResponse();
        if (Empresa.Id <= 0) Empresa.Id = 1;
        Versoes = cfg.GetSection("Versoes").Get<List<VersaoProdDto>>() ?? new();

        string[] dias = { "Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sábado" };
        Semana = new DiaAtendimentoSemanalViewModel
        {
            IdEmpresa = Empresa.Id,
            Dias = dias.Select((d, i) => new DiaAtendimentoItemViewModel { DiaSemana = (short)(i + 1), NomeDia = d }).ToList()
        };

        const string delta = "{\"ops\":[{\"insert\":\"{empresa.nome}\\nPedido {pedido.numero} - {pedido.dataHora}\\nCliente: {cliente.nome}\\nTotal: {total.geral}\\n\"}]}";
        foreach (var mm in new[] { 58, 80 })
            Templates[mm] = new EmpresaTemplateComprovanteDTO { IdTemplate = mm, IdEmpresa = Empresa.Id, Nome = $"Padrão {mm} mm", ConteudoDelta = delta, LarguraMm = mm, DataCriacao = DateTime.Now };

        // Demo orders: two today (one waiting for the till, one printed) and one from three days ago.
        var hoje = DateTime.Today;
        Adicionar(1, "1001", hoje.AddHours(11.5), "Ana Souza", "entrega", 1, 59.90m);
        Adicionar(2, "1002", hoje.AddHours(12), "Bruno Lima", "retirada", 3, 42.00m);
        Adicionar(3, "998", hoje.AddDays(-3).AddHours(20), "Carla Dias", "consumo_local", 3, 87.50m);
    }

    private void Adicionar(int id, string numero, DateTime data, string cliente, string tipo, int status, decimal total)
    {
        var p = new PedidoGerenciadorDetalheDTO
        {
            Id = id, Numero = numero, DataPedidoLocal = data, Origem = "Site", TipoAtendimento = tipo,
            NomeCliente = cliente, TelefoneCliente = "(11) 90000-000" + id, FormaPagamento = "Pix",
            Subtotal = total, Total = total,
            Itens = { new PedidoGerenciadorItemDTO { Id = id * 10, Nome = "Pizza Margherita", Quantidade = 1, Tamanho = "Grande", ValorUnitario = total, ValorTotal = total } }
        };
        DefinirStatus(p, status);
        Pedidos[id] = p;
    }

    /// <summary>Automation status, numbered as the Gerenciador reads it: 1 in process (waiting for the till), 2 cancelled, 3 processed.</summary>
    public static void DefinirStatus(PedidoGerenciadorDetalheDTO p, int status)
    {
        p.Status = status;
        p.StatusDescricao = status switch { 1 => "Em processo", 3 => "Processado", _ => "Cancelado" };
        p.PodeCancelar = p.PodeReimprimir = status != 2;
    }

    public PedidoGerenciadorDetalheDTO? PorNumero(long numero)
        => Pedidos.Values.FirstOrDefault(p => long.TryParse(p.Numero, out var n) && n == numero);

    public static PedidoGerenciadorResumoDTO Resumo(PedidoGerenciadorDetalheDTO p) => new()
    {
        Id = p.Id, Numero = p.Numero, DataPedidoLocal = p.DataPedidoLocal, NomeCliente = p.NomeCliente,
        TipoAtendimento = p.TipoAtendimento, Origem = p.Origem, ValorTotal = p.Total, StatusDescricao = p.StatusDescricao,
        StatusZaldeliaAutomation = p.Status, PodeCancelar = p.PodeCancelar, PodeReimprimir = p.PodeReimprimir
    };

    /// <summary>The order as the till receives it.</summary>
    public PedidoJsonDTO Json(PedidoGerenciadorDetalheDTO p) => new()
    {
        numero_pedido = p.Numero, data_pedido = p.DataPedidoLocal, tipo_entrega = p.TipoAtendimento,
        cliente = new cliente { nome = p.NomeCliente, telefone = p.TelefoneCliente },
        pagamento = new pagamento { forma_pagamento = p.FormaPagamento },
        itens = p.Itens.Select(i => new item
        {
            produto = { new produto { nome = i.Nome } }, quantidade = i.Quantidade, nome_tamanho = i.Tamanho,
            valor_unitario = i.ValorUnitario, valor_total = i.ValorTotal, observacao = i.Observacoes
        }).ToList(),
        valor_total_pedido = p.Total, nome_empresa = Empresa.NomeFantasia
    };

    /// <summary>Opening status now, from a special day for today if there is one, else the weekday.</summary>
    public AtendimentoStatusDto Status()
    {
        var agora = DateTime.Now;
        var especial = Especiais.Values.FirstOrDefault(e => e.DataEspecifica.Date == agora.Date);
        var dia = Semana.Dias.FirstOrDefault(d => d.DiaSemana == (int)agora.DayOfWeek + 1);
        var abre = especial?.Abre ?? dia?.Abre ?? false;
        var horarios = (especial?.Horarios ?? dia?.Horarios ?? new())
            .Where(h => h.HoraInicio.HasValue && h.HoraFim.HasValue)
            .Select(h => new AtendimentoPeriodoDto { HoraInicio = h.HoraInicio!.Value, HoraFim = h.HoraFim!.Value }).ToList();
        var t = agora.TimeOfDay;
        var periodo = abre ? horarios.FirstOrDefault(h => h.ViraDia ? t >= h.HoraInicio || t < h.HoraFim : t >= h.HoraInicio && t < h.HoraFim) : null;
        var aberto = !FechadoManual && periodo != null;
        var status = aberto ? "Open"
            : FechadoManual ? "ClosedManual"
            : especial is { Abre: false } ? "ClosedSpecialEvent"
            : especial is null && Semana.Dias.All(d => !d.Abre) ? "NoSchedule"
            : !abre ? "ClosedWeekday" : "ClosedOutsideSchedule";
        return new AtendimentoStatusDto
        {
            Status = status, MotivoStatus = status, AbertoAgora = aberto, AgoraLocal = agora,
            TimeZoneId = Empresa.TimeZoneId ?? TimeZoneInfo.Local.Id, DataLocal = agora.Date, HorariosHoje = abre ? horarios : new(),
            FechaAs = aberto ? periodo!.HoraFim : null, TemEventoEspecialHoje = especial != null,
            FechamentoManualAtivo = FechadoManual, IdEventoEspecialAtivo = especial?.Id, MotivoEventoEspecial = especial?.Motivo
        };
    }
}
