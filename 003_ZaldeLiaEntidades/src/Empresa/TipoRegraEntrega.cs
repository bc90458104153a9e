/*
 * Kinds of delivery rule, per kilometre or per address, backed by short rather than int.
 */
namespace ZaldeLia.Entidades.Empresa
{
    public enum TipoRegraEntrega : short
    {
        PorKm = 1,
        PorEndereco = 2,
    }
}
