namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// Named by IRastreioRepositorio; no member is used yet.
    /// </summary>
    public class EmpresaEnderecoBasicoDTO
    {
    }

    /// <summary>
    /// Named by IRastreioNegocio; no member is used yet.
    /// </summary>
    public class AddressCacheHitDTO
    {
    }

    /// <summary>
    /// Named by IRastreioNegocio; no member is used yet.
    /// </summary>
    public class DistanceCoordsRequestDTO
    {
    }
}
