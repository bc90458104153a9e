/*
 * Holds the request for creating an in-person order and the result returned to the caller. The
 * request picks an atendimento or a comanda and carries optional customer data, the service type,
 * the fee, the discount and the items.
 */
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.DTOs;

public sealed class CriarPedidoPresencialDTO
{
    public long IdAtendimentoPresencial { get; set; }
    /// <summary>
    /// When set, the order goes onto this comanda, and IdAtendimentoPresencial is used only in
    /// error results.
    /// </summary>
    public long? IdComanda { get; set; }

    public int? IdCliente { get; set; }
    public int? IdClienteLoja { get; set; }
    public string? NomeCliente { get; set; }
    public string? TelefoneCliente { get; set; }
    public string? CpfCliente { get; set; }
    public bool CpfNaNota { get; set; }

    public string TipoAtendimento { get; set; } = "BALCAO";

    public OrigemPedido Origem { get; set; } = OrigemPedido.CloudApp;

    public decimal TaxaEntrega { get; set; }
    public decimal ValorDesconto { get; set; }
    public string? Observacao { get; set; }
    public string? Mesa { get; set; }

    public EnderecoPedidoPresencialDTO? EnderecoEntrega { get; set; }

    public List<PedidoPresencialItemDTO> Itens { get; set; } = [];
}

public sealed class CriarPedidoPresencialResultado
{
    public bool Sucesso { get; set; }
    public string? Mensagem { get; set; }

    public long? IdAtendimento { get; set; }

    public int? IdPedido { get; set; }
    public decimal ValorTotal { get; set; }
}
