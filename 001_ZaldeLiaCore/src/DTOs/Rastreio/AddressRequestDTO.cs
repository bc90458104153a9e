/*
 * Country starts as "BR" and every other part starts as an empty string, so an unset field is sent
 * as "" rather than null.
 */
namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// Address parts sent to a geocoder.
    /// </summary>
    public class AddressRequestDTO
    {
        public string Country { get; set; } = "BR";
        public string State { get; set; } = "";
        public string City { get; set; } = "";
        public string District { get; set; } = "";
        public string Street { get; set; } = "";
        public string Number { get; set; } = "";
        public string ZipCode { get; set; } = "";
    }
}
