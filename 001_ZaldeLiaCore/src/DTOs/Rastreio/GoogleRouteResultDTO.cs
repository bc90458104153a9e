namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// Google Routes answer: the best route (null when none) with the request and reply as sent.
    /// </summary>
    public class GoogleRouteResultDTO
    {
        public DistanceResultDTO? Best { get; set; }
        public string? RawJson { get; set; }
        public string? RequestJson { get; set; }
        public string Provider { get; set; } = "";
    }
}
