/*
 * Immutable price result holding a final price, a discount percentage, promotion and fixed-price
 * flags, and an optional fixed value.
 */
namespace ZaldeLia.Negocio.Interface
{
    public sealed class PrecoPromoResultado
    {
        public decimal PrecoFinal { get; init; }
        public decimal PercentualDesconto { get; init; }
        public bool HasPromocao { get; init; }
        public bool IsPrecoFixo { get; init; }
        public decimal? ValorFixo { get; init; }
    }
}
