/*
 * Coupon discount kinds, an absolute value or a percentage; no member is 0.
 */
namespace ZaldeLia.Entidades.Pedido
{
    public enum TipoDescontoCupom : int
    {
        Valor = 1,
        Percentual = 2
    }
}
