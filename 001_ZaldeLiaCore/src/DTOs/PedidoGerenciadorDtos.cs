/*
 * Two item-type enums numbered from 1, so 0 matches no member.
 */
namespace ZaldeLia.Core.DTOs
{
    public enum TipoItemCardapio
    {
        Grupo = 1,
        Combo = 2
    }

    public enum TipoItemPedidoPresencial
    {
        Produto = 1,
        ProdutoContinuo = 2,
        Combo = 3
    }
}
