/*
 * Pairs the chosen distance result with the raw provider JSON and provider name.
 */
namespace ZaldeLia.Core.DTOs.Rastreio;

public sealed class DistanceRouteFullDTO
{
    public DistanceResultDTO Best { get; set; }
    public string? RawJson { get; set; }
    public string Provider { get; set; }
}
