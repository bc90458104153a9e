using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

/// <summary>
/// Request to create a counter or table order.
/// </summary>
public sealed class CriarPedidoPresencialDTO
{
    /// <summary>
    /// Novo fluxo correto: atendimento fisico/balcao.
    /// </summary>
    public long IdAtendimentoPresencial { get; set; }

    /// <summary>
    /// Fluxo antigo: mantido temporariamente para nao quebrar chamadas antigas/testes.
    /// </summary>
    public long? IdComanda { get; set; }

    /// <summary>
    /// Optional; a walk-in order can have no customer.
    /// </summary>
    public int? IdCliente { get; set; }

    /// <summary>
    /// Mesa/atendimento continua aberto mesmo se o pedido for pago e ainda não estiver 100% entregue.
    /// </summary>
    public bool ManterComandaAberta { get; set; }

    /// <summary>
    /// Kept apart from IdCliente.
    /// </summary>
    public int? IdClienteLoja { get; set; }

    public List<PedidoPresencialItemDTO> Itens { get; set; } = new();

    /// <summary>
    /// Null when there is no delivery address.
    /// </summary>
    public EnderecoPedidoPresencialDTO? EnderecoEntrega { get; set; }

    /// <summary>
    /// Defaults to counter service when the caller sends nothing.
    /// </summary>
    public string TipoAtendimento { get; set; } = "BALCAO";

    /// <summary>
    /// Sent as a plain amount; zero means no delivery fee.
    /// </summary>
    public decimal TaxaEntrega { get; set; }

    /// <summary>
    /// Zero means no discount.
    /// </summary>
    public decimal ValorDesconto { get; set; }

    public string? NomeCliente { get; set; }
    public string? TelefoneCliente { get; set; }

    public bool CpfNaNota { get; set; }

    /// <summary>
    /// Stays optional.
    /// </summary>
    public string? CpfCliente { get; set; }

    public string? Observacao { get; set; }
}
