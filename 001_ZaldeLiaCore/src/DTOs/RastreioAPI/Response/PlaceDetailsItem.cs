/*
 * Holds one place's details: id, formatted address, optional coordinates and address components
 * from street and number up to country and postal code.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI.Response
{
    public class PlaceDetailsItem
    {
        public string PlaceId { get; set; }
        public string FormattedAddress { get; set; }

        /// <summary>
        /// Nullable, so missing coordinates stay null.
        /// </summary>
        public double? Lat { get; set; }
        public double? Lng { get; set; }

        public string Route { get; set; }
        public string StreetNumber { get; set; }
        public string Neighborhood { get; set; }
        public string Sublocality { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string CepDigits { get; set; }
    }
}
