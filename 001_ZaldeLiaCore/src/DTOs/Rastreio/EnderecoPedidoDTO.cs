namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// Delivery address of an order, with the route figures kept from the address step.
    /// </summary>
    public class EnderecoPedidoDTO
    {
        public string? Estado { get; set; }
        public string? Cidade { get; set; }
        public string? Bairro { get; set; }
        public string? Rua { get; set; }
        public string? Numero { get; set; }
        public string? CEP { get; set; }
        public string? PlaceId { get; set; }
        public double? DistanciaRotaKm { get; set; }
        public double? DuracaoRotaMin { get; set; }
        public string? RotaProvider { get; set; }
    }
}
