/*
 * One row of a per-km delivery fee table read from JSON with snake_case names; the km bounds
 * arrive as text, not numbers.
 */
using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs;

public class TaxaKmEntradaDTO
{
    [JsonPropertyName("km_de")]
    public string KmDe { get; set; } = string.Empty;

    [JsonPropertyName("km_ate")]
    public string KmAte { get; set; } = string.Empty;

    [JsonPropertyName("valor")] 
    public decimal Valor { get; set; }

    [JsonPropertyName("minimo_gratis")]
    public decimal? MinimoGratis { get; set; }

}
