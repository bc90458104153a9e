/*
 * Found starts false. Every address part and both coordinates are nullable, so a miss can leave
 * them null. NormalizedKey and Provider start as empty strings, and Types starts as an empty list,
 * so none of these three is null on a new instance.
 */
namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// A geocoded address: the parts, the point, and how sure the provider was.
    /// </summary>
    public class AddressResultDTO
    {
        public bool Found { get; set; }
        public string NormalizedKey { get; set; } = "";
        public string? Country { get; set; }
        public string? State { get; set; }
        public string? City { get; set; }
        public string? District { get; set; }
        public string? Street { get; set; }
        public string? Number { get; set; }
        public string? ZipCode { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Provider { get; set; } = "";
        public string? PlaceId { get; set; }
        public List<string> Types { get; set; } = new();
        public string? MatchType { get; set; }
        public double? Confidence { get; set; }
    }
}
