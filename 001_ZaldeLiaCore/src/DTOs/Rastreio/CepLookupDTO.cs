/*
 * Postal-code lookup result with a found flag and address parts.
 */
using System;

namespace ZaldeLia.Core.DTOs.Rastreio;

public class CepLookupDTO
{

    public string Cep { get; set; } = "";

    public bool Found { get; set; }

    public string Street { get; set; }

    public string State { get; set; } = "";

    public string City { get; set; } = "";

    public string? Neighborhood { get; set; }

    /// <summary>
    /// Kept as an alias: reading and writing it go straight to Neighborhood, so both names always
    /// hold the same value.
    /// </summary>
    [Obsolete("Use Neighborhood em vez de District.")]
    public string? District
    {
        get => Neighborhood;
        set => Neighborhood = value;
    }

    public string? CityIbgeCode { get; set; }

}
