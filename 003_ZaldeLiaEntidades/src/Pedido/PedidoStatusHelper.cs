/*
 * Treats an order as counting unless either status field marks it cancelled.
 */
namespace ZaldeLia.Entidades.Pedido
{
    public static class PedidoStatusHelper
    {
        public const int StatusCancelado = 2;
        /// <summary>
        /// Returns false if StatusZaldeliaAutomation equals 2 or if Status equals CANCELADO in any
        /// letter case, e.g. "cancelado". A null Status still counts, and a null pedido throws.
        /// </summary>
        public static bool ContaNoAtendimento(Pedido pedido) => pedido.StatusZaldeliaAutomation != StatusCancelado && !string.Equals(pedido.Status, "CANCELADO", StringComparison.OrdinalIgnoreCase);
    }
}
