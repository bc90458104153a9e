/*
 * Delivery fee and free-delivery threshold for one postal code; both values may be null.
 */
using ZaldeLia.Entidades;

namespace ZaldeLia.Core.DTOs
{
    public class CepEmpresaDTO
    {
        public string Cep { get; set; }
        public decimal? ValorTaxaEntrega { get; set; } 
        public decimal? ValorMinimoEntregaGratis { get; set; }
    }
}
