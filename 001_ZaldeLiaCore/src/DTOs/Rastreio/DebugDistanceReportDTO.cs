/*
 * Collects each step of a distance check in one object: origin and destination coordinates, a
 * reverse lookup of the destination, straight-line and two routed distances with their providers,
 * and whether a fallback was taken.
 */
namespace ZaldeLia.Core.DTOs.Rastreio;

/// <summary>
/// Resultado do diagnóstico de distância.
/// </summary>
public sealed class DebugDistanceReportDTO
{
    /// <summary>
    /// Defaults to driving, matching DistanceRequestDTO.
    /// </summary>
    public string Mode { get; set; } = "driving";

    // ---- endereço origem ----
    public string? OriginKey { get; set; }

    // ---- coordenadas da origem ----
    public double? OriginLat { get; set; }
    public double? OriginLng { get; set; }
    public string? OriginProvider { get; set; }

    // ---- coordenadas do destino ----
    public double ToLat { get; set; }
    public double ToLng { get; set; }

    // ---- reverse do destino ----
    public string? DestReverseKey { get; set; }
    public string? DestReverseProvider { get; set; }
    public double? DestReverseLat { get; set; }
    public double? DestReverseLng { get; set; }

    // ---- distâncias calculadas ----
    public double HaversineKm { get; set; }
    /// <summary>
    /// Routed distance from the origin address to the destination coordinates; the next pair covers
    /// origin address to the reverse-looked-up destination address.
    /// </summary>
    public double RouteAddrToCoordsKm { get; set; }
    public string? RouteAddrToCoordsProv { get; set; }
    public double RouteAddrToAddrKm { get; set; }
    public string? RouteAddrToAddrProv { get; set; }

    // ---- decisão ----
    public bool FallbackApplied { get; set; }
    public string? DecisionNote { get; set; }
}
