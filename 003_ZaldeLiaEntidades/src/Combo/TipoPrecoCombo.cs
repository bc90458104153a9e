/*
 * Pricing modes for a combo item group; Normal, being 0, is the default.
 */
namespace ZaldeLia.Entidades.Combo
{
    public enum TipoPrecoCombo
    {
        Normal = 0,
        Gratuito = 1,
        PrecoFixo = 2
    }
}
