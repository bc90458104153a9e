/*
 * Holds the result of a delivery fee calculation, with the route figures it was based on.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI
{
    public class CalculoTaxaEntregaResultadoDTO
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }

        public decimal TaxaEntrega { get; set; }   // R$
        public decimal DistanciaKm { get; set; }   // km (2 casas)
        public int DuracaoMin { get; set; }        // minutos

        /// <summary>
        /// Nullable, so a missing band or threshold stays null instead of zero.
        /// </summary>
        public decimal? FaixaMinKm { get; set; }
        public decimal? FaixaMaxKm { get; set; }
        public decimal? MinimoGratis { get; set; }

        public bool EntregaGratisAplicada { get; set; }
    }
}
