/*
 * Every part is nullable, so a caller must handle a missing state, city, district, street, number
 * or CEP.
 */
namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// Delivery address of an order.
    /// </summary>
    public class EnderecoPedidoDTO
    {
        public string? Estado { get; set; }
        public string? Cidade { get; set; }
        public string? Bairro { get; set; }
        public string? Rua { get; set; }
        public string? Numero { get; set; }
        public string? CEP { get; set; }
    }
}
