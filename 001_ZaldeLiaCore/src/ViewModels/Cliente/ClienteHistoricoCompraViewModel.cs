/*
 * Shapes a client's purchase history for display. Each purchase carries its order amounts and a
 * list of fiado payments, and those payments' cancellation flags drive the computed cancelled
 * total and the active and cancelled flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeLia.Core.ViewModels.Cliente
{
    public sealed class ClienteHistoricoCompraViewModel
    {
        public int IdPedido { get; set; }
        public DateTime DataCompra { get; set; }
        public decimal ValorPedido { get; set; }
        public bool PossuiFiado { get; set; }
        public decimal ValorFiado { get; set; }
        public decimal ValorFiadoEmAberto { get; set; }
        /// <summary>
        /// Computed from Fiados on each read rather than stored. With an empty list the sum is 0
        /// and both flags below are false.
        /// </summary>
        public decimal ValorFiadoCancelado => Fiados.Where(x => x.Cancelado).Sum(x => x.Valor);
        public bool PossuiFiadoAtivo => Fiados.Any(x => !x.Cancelado);
        public bool PossuiFiadoCancelado => Fiados.Any(x => x.Cancelado);
        public string StatusDescricao { get; set; } = string.Empty;
        public string StatusCss { get; set; } = string.Empty;

        public List<ClienteHistoricoFiadoViewModel> Fiados { get; set; } = new();
    }

    public sealed class ClienteHistoricoFiadoViewModel
    {
        public long IdPagamento { get; set; }
        public decimal Valor { get; set; }
        public bool Cancelado { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public string? MotivoCancelamento { get; set; }
    }

    /// <summary>
    /// Adds the purchase history to the fields inherited from its base model.
    /// </summary>
    public sealed class ClienteDetalheViewModel : ClienteCadastroViewModel
    {
        public List<ClienteHistoricoCompraViewModel> HistoricoCompras { get; set; } = new();
    }
}
