/*
 * Defines the data shapes around a comanda: summary and detail views, payment registration and
 * cancellation requests, a payment result, and per-table status. ComandaDetalheDTO extends
 * ComandaResumoDTO with subtotal, discount, delivery fee, orders and payments, so a detail can be
 * passed wherever a summary is expected. The request types and PagamentoPresencialItemDTO use
 * settable properties; the rest are init-only.
 */
using System;
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

/// <summary>
/// One payment line with its method name, amount and an optional amount handed over; unlike
/// ComandaPagamentoDTO it has no id, change or cancellation data.
/// </summary>
public sealed class PagamentoPresencialItemDTO
{
    public string FormaPagamento { get; set; } = string.Empty;
    public decimal Valor { get; set; }
    public decimal? ValorRecebido { get; set; }
}

public class ComandaResumoDTO
{
    public long Id { get; init; }
    public long Numero { get; init; }
    public int? IdMesa { get; init; }
    public string? MesaNome { get; init; }
    public int? MesaNumero { get; init; }
    public string? NomeCliente { get; init; }
    public int? IdCliente { get; init; }
    public decimal ValorMaximoFiado { get; init; }
    public decimal ValorFiadoEmAberto { get; init; }
    /// <summary>
    /// Derived on every read and clamped at zero: a limit of 100 with 30 open gives 70, while 100
    /// with 120 open gives 0 rather than -20.
    /// </summary>
    public decimal ValorFiadoDisponivel => Math.Max(0, ValorMaximoFiado - ValorFiadoEmAberto);
    public DateTime DataAbertura { get; init; }
    public DateTime? DataFechamento { get; init; }
    public DateTime? DataCancelamento { get; init; }
    public string? MotivoCancelamento { get; init; }
    public string Situacao { get; init; } = string.Empty;
    public int QuantidadePedidos { get; init; }
    public decimal ValorTotal { get; init; }
    public decimal ValorItensAtivos { get; init; }
    public decimal ValorPago { get; init; }
    public decimal ValorRestante { get; init; }
}

public sealed class ComandaDetalheDTO : ComandaResumoDTO
{
    public decimal ValorSubtotal { get; init; }
    public decimal ValorDesconto { get; init; }
    public decimal ValorTaxaEntrega { get; init; }
    public List<ComandaPedidoDTO> Pedidos { get; init; } = new();
    public List<ComandaPagamentoDTO> Pagamentos { get; init; } = new();
}

/// <summary>
/// Financial totals of a comanda on their own, with no id, dates or orders.
/// </summary>
public sealed class ResumoFinanceiroComandaDTO
{
    public decimal ValorItensAtivos { get; init; }
    public decimal ValorPago { get; init; }
    public decimal ValorRestante { get; init; }
    public decimal ValorDesconto { get; init; }
    public decimal TaxaEntrega { get; init; }
    public decimal ValorTotal { get; init; }
}

/// <summary>
/// Settable request to add a payment; the method may arrive as an id, a name or a special form, and
/// all three are optional at this level.
/// </summary>
public sealed class RegistrarPagamentoComandaDTO
{
    public long IdComanda { get; set; }
    public int? IdFormaPagamento { get; set; }
    public string? FormaPagamento { get; set; }
    public string? FormaEspecial { get; set; }          // PAGO ou FIADO
    public decimal Valor { get; set; }
    public decimal? ValorRecebido { get; set; }
    public decimal? Troco { get; set; }
    public int? IdCliente { get; set; }
}

public sealed class CancelarPagamentoComandaDTO
{
    public long IdComanda { get; set; }
    public long IdPagamento { get; set; }
    public string Motivo { get; set; } = string.Empty;
}

public sealed class CancelarVendaComandaDTO
{
    public long IdComanda { get; set; }
    public string Motivo { get; set; } = string.Empty;
}

public sealed class ResultadoPagamentoComanda
{
    public bool Sucesso { get; init; }
    public string Mensagem { get; init; } = string.Empty;
    public ComandaPagamentoDTO? Pagamento { get; init; }

    /// <summary>
    /// Builds a failure result: only the message is set, so Sucesso stays false and Pagamento stays
    /// null.
    /// </summary>
    public static ResultadoPagamentoComanda Falha(string mensagem)
        => new() { Mensagem = mensagem };
}

/// <summary>
/// Payment as read back, with its cancellation flag, date and reason kept alongside the amounts.
/// </summary>
public sealed class ComandaPagamentoDTO
{
    public long Id { get; init; }
    public int? IdFormaPagamento { get; init; }
    public string FormaPagamento { get; init; } = string.Empty; // Dinheiro, Pix, Credito...
    public string NomeFormaPagamento { get; init; } = string.Empty;
    public decimal Valor { get; init; }
    public decimal? ValorRecebido { get; init; }
    public decimal? Troco { get; init; }
    public bool Cancelado { get; init; }
    public DateTime DataPagamento { get; init; }
    public DateTime? DataCancelamento { get; init; }
    public string? MotivoCancelamento { get; init; }
}

public sealed class ComandaPedidoDTO
{
    public int Id { get; init; }
    public DateTime DataPedido { get; init; }
    public decimal ValorTotal { get; init; }
    public string? NomeCliente { get; init; }
    public List<ComandaPedidoItemDTO> Itens { get; init; } = new();
}

/// <summary>
/// Table as shown to the cashier, with flags and totals of its open comanda, if any.
/// </summary>
public sealed class MesaCaixaDTO
{
    public int Id { get; init; }
    public int Numero { get; init; }
    public string? Nome { get; init; }
    public bool PossuiComandaAberta { get; init; }
    public long? IdComandaAberta { get; init; }
    public long? NumeroComandaAberta { get; init; }
    public decimal ValorComandaAberta { get; init; }
}
