/*
 * Holds one receipt's content as text that is already formatted, grouped into company, order,
 * customer, totals, payment and a list of items, each with its flavors and extras. Every string
 * starts as "" and every nested object or list starts as a new instance, so a reader can walk the
 * whole tree without null checks unless a caller assigns null.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.Helpers.Comprovante;

/// <summary>
/// DTO pronto para o layout do comprovante.
/// </summary>
public sealed class ReceiptData
{
    /// <summary>
    /// Each section is created with the object, so Empresa.Nome and the others can be read right
    /// after construction.
    /// </summary>
    public EmpresaData Empresa { get; set; } = new();
    public PedidoData Pedido { get; set; } = new();
    public ClienteData Cliente { get; set; } = new();
    public TotalData Total { get; set; } = new();
    public PagamentoData Pagamento { get; set; } = new();

    /// <summary>
    /// Starts empty; an order with no items keeps an empty list, not null.
    /// </summary>
    public List<ItemData> Itens { get; set; } = new();

    public sealed class EmpresaData
    {
        public string Nome { get; set; } = "";
        public string Endereco { get; set; } = "";
    }

    public sealed class PedidoData
    {
        public string Numero { get; set; } = "";
        public string Comanda { get; set; } = "";
        public string DataHora { get; set; } = "";
        public string TipoAtendimento { get; set; } = "";
        public string EntregaBloco { get; set; } = "";
        public string Via { get; set; } = "";
    }

    public sealed class ClienteData
    {
        public string Nome { get; set; } = "";
        public string Telefone { get; set; } = "";
    }

    public sealed class TotalData
    {
        public string Subtotal { get; set; } = "";
        public string TaxaEntrega { get; set; } = "";
        public string Geral { get; set; } = "";
        public string Desconto { get; set; } = "";
    }

    public sealed class PagamentoData
    {
        public string Nome { get; set; } = "";
        /// <summary>
        /// TrocoPara holds the amount to give change for, as text; it stays "" unless set.
        /// </summary>
        public bool QuerTroco { get; set; }
        public string TrocoPara { get; set; } = "";
    }

    public sealed class ItemData
    {
        /// <summary>
        /// Quantity and money fields are strings, so any number formatting happens before the
        /// values reach this object.
        /// </summary>
        public string Qtd { get; set; } = "";
        public string Grupo { get; set; } = "";
        public string Tamanho { get; set; } = "";
        public string Divisao { get; set; } = "";
        public string Valor { get; set; } = "";
        public string Observacoes { get; set; } = "";
        /// <summary>
        /// Each item has its own flavor and extra lists, both empty by default.
        /// </summary>
        public List<SaborData> Sabores { get; set; } = new();
        public List<ExtraData> Extras { get; set; } = new();
    }

    public sealed class SaborData
    {
        public string Codigo { get; set; } = "";
        public string Nome { get; set; } = "";
        /// <summary>
        /// Per-flavor notes come as text and value pairs; Obs is a separate free-text note.
        /// </summary>
        public List<ObsValorData> ObsValores { get; set; } = new();
        public string Obs { get; set; } = "";
    }

    public sealed class ObsValorData
    {
        public string Texto { get; set; } = "";
        public string Valor { get; set; } = "";
    }

    public sealed class ExtraData
    {
        public string Nome { get; set; } = "";
        public string Valor { get; set; } = "";
    }
}
