using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs.RastreioAPI.Response
{
    /// <summary>
    /// Autocomplete result with status and source; Items starts as an empty list rather than null.
    /// </summary>
    public class PlacesAutocompleteResponse
    {
        public string Status { get; set; }
        public string Source { get; set; }
        public List<PlacePredictionItem> Items { get; set; } = new();
    }
}
