using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para listagem de regras de taxa de entrega
/// </summary>
public class IndexTaxaEntregaViewModel
{
    /// <summary>
    /// Lista de regras de taxa de entrega
    /// </summary>
    public List<TaxaEntregaRegraDTO> Regras { get; set; } = new();
}


public class TaxaEntregaRegraDTO
{
    public int Id { get; set; }

    /// <summary>
    /// Rule type code; which of the distance, fee and address fields apply depends on it.
    /// </summary>
    public short Tipo { get; set; }

    /// <summary>
    /// Distance band in kilometres; either bound may be null, leaving that side open.
    /// </summary>
    public decimal? DistanciaMinKm { get; set; }
    public decimal? DistanciaMaxKm { get; set; }

    public decimal? ValorTaxaFixa { get; set; }
    public string? Cep { get; set; }
    public string? Cidade { get; set; }
    public string? Bairro { get; set; }
    public string? Rua { get; set; }
    /// <summary>
    /// Null means this rule grants no free delivery by order value.
    /// </summary>
    public decimal? ValorMinimoEntregaGratis { get; set; }

    public bool Ativo { get; set; }
}
