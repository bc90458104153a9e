/*
 * Request and response shapes for an order panel: a paged list of summaries with per-status
 * totals, a detail view with line items, a cancel request with an optional reason, an action
 * result, and a reprint job carrying a full PedidoJsonDTO plus its confirmation. In a new instance
 * string members start empty and lists start as new empty lists, so only members typed nullable
 * begin as null.
 */
using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs;

public sealed class PedidoGerenciadorResumoDTO
{
    public int Id { get; set; }
    public string Numero { get; set; } = "";
    /// <summary>
    /// Plain DateTime with no Kind enforced; only the Local in the name marks which clock the value
    /// is in.
    /// </summary>
    public DateTime DataPedidoLocal { get; set; }
    public string NomeCliente { get; set; } = "";
    public string TipoAtendimento { get; set; } = "";
    public string Origem { get; set; } = "";
    public decimal ValorTotal { get; set; }
    public string StatusDescricao { get; set; } = "";
    public int StatusZaldeliaAutomation { get; set; }
    public bool PodeCancelar { get; set; }
    public bool PodeReimprimir { get; set; }
}

public sealed class PedidoGerenciadorItemDTO
{
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public int Quantidade { get; set; }
    public string Tamanho { get; set; } = "";
    public decimal ValorUnitario { get; set; }
    /// <summary>
    /// Stored as given and not computed from Quantidade and ValorUnitario, so the sender has to
    /// keep the three consistent.
    /// </summary>
    public decimal ValorTotal { get; set; }
    public string Observacoes { get; set; } = "";
    public List<string> Sabores { get; set; } = new();
    public List<string> Extras { get; set; } = new();
}

public sealed class PedidoGerenciadorDetalheDTO
{
    public int Id { get; set; }
    public string Numero { get; set; } = "";
    public DateTime DataPedidoLocal { get; set; }
    public string Origem { get; set; } = "";
    public string TipoAtendimento { get; set; } = "";
    public string NomeCliente { get; set; } = "";
    public string TelefoneCliente { get; set; } = "";
    public string EnderecoCompleto { get; set; } = "";
    public string FormaPagamento { get; set; } = "";
    public bool QuerTroco { get; set; }
    public decimal ValorTroco { get; set; }
    public decimal Subtotal { get; set; }
    public decimal TaxaEntrega { get; set; }
    public decimal TaxaFormaPagamento { get; set; }
    public decimal Desconto { get; set; }
    /// <summary>
    /// Total is a plain stored value; nothing here sums Subtotal, the two fees and Desconto into
    /// it.
    /// </summary>
    public decimal Total { get; set; }
    public int Status { get; set; }
    public string StatusDescricao { get; set; } = "";
    public string Observacoes { get; set; } = "";
    public bool PodeReimprimir { get; set; }
    public bool PodeCancelar { get; set; }
    public List<PedidoGerenciadorItemDTO> Itens { get; set; } = new();
}

public sealed class PedidoGerenciadorListaResponse
{
    public List<PedidoGerenciadorResumoDTO> Itens { get; set; } = new();
    /// <summary>
    /// Total is kept apart from Itens.Count, so it can count more orders than the Itens list
    /// carries for one Pagina.
    /// </summary>
    public int Total { get; set; }
    public int Pagina { get; set; }
    public int TamanhoPagina { get; set; }
    public int TotalEmProcesso { get; set; }
    public int TotalProcessados { get; set; }
    public int TotalCancelados { get; set; }
}

public sealed class CancelarPedidoGerenciadorDTO
{
    public string? Motivo { get; set; }
}

public sealed class PedidoAcaoResponse
{
    public bool Success { get; set; }
    public string Mensagem { get; set; } = "";
    public int StatusAtual { get; set; }
}

public sealed class PedidoReimpressaoAutomationDTO
{
    /// <summary>
    /// Id is a long while IdPedido is an int, so the job key and the order key are separate values
    /// of different types.
    /// </summary>
    public long Id { get; set; }
    public int IdPedido { get; set; }
    public string Numero { get; set; } = "";
    public string CaixaId { get; set; } = "";
    public DateTime ExpiraEmUtc { get; set; }
    /// <summary>
    /// Nullable, so a job can arrive without an order payload and a consumer checks Pedido before
    /// reading it.
    /// </summary>
    public PedidoJsonDTO? Pedido { get; set; }
}

public sealed class PedidoReimpressaoConfirmacaoDTO
{
    public string AutomationInstanceId { get; set; } = "";
    public string? Erro { get; set; }
}
