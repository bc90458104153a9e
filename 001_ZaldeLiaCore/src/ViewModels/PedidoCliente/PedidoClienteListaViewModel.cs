/*
 * Read models for a customer's order history. There is a list row per order, and item details in
 * which each item has flavours, each flavour has its own extras, and extras can also apply to the
 * whole item. Combo items carry a combo name and position.
 */
namespace ZaldeLia.Core.ViewModels.PedidoCliente
{
    public class PedidoClienteListaViewModel
    {
        public int IdPedido { get; set; }

        public DateTime DataPedido { get; set; }

        public DateTime DataPedidoLocal { get; set; }

        public string Status { get; set; } = string.Empty;

        public decimal ValorTotal { get; set; }

        public int StatusZaldeliaAutomation { get; set; }

        public int QuantidadeItens { get; set; }

        /// <summary>
        /// Defaults to true, so a row allows repeating unless it is explicitly cleared.
        /// </summary>
        public bool PodeRepetir { get; set; } = true;
    }

    public class PedidoClienteItemExtraViewModel
    {
        public string NomeGrupoExtra { get; set; } = string.Empty;

        public string NomeExtra { get; set; } = string.Empty;

        public int Quantidade { get; set; }

        public decimal ValorUnitario { get; set; }

        public decimal ValorTotal { get; set; }
    }

    public class PedidoClienteItemViewModel
    {
        public string? Tamanho { get; set; }

        public string Grupo { get; set; } = string.Empty;

        public int Quantidade { get; set; }

        public decimal ValorUnitario { get; set; }

        /// <summary>
        /// Set directly rather than computed from Quantidade and ValorUnitario, so nothing here
        /// keeps the two consistent.
        /// </summary>
        public decimal ValorTotal { get; set; }

        public bool EhCombo { get; set; }

        public string? ComboNome { get; set; }

        public int? ComboItemOrdem { get; set; }

        public string? ObservacaoGeral { get; set; }

        public List<PedidoClienteSaborViewModel> Sabores { get; set; } = new();

        public List<PedidoClienteItemExtraViewModel> ExtrasGerais { get; set; } = new();
    }

    public class PedidoClienteSaborViewModel
    {
        public string NomeSabor { get; set; } = string.Empty;

        public string? Observacao { get; set; }

        public List<PedidoClienteItemExtraViewModel> Extras { get; set; } = new();
    }
}
