/*
 * Wraps one place's details with the status and source of the lookup.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI.Response
{
    public class PlacesDetailsResponse
    {
        public string Status { get; set; }
        public string Source { get; set; }
        public PlaceDetailsItem Item { get; set; }
    }
}
