/*
 * Promotion kinds, a percentage or a fixed value; values begin at 1.
 */
namespace ZaldeLia.Entidades.Produto
{
    public enum TipoPromocao : int
    {
        Percentual = 1,
        ValorFixo = 2,
    }
}
