/*
 * Returns place suggestions from an autocomplete lookup with a status, the suggestion list and a
 * source tag; a new response has status "OK", source "GOOGLE" and no items.
 */
namespace ZaldeLia.DTOs.RastreioAPI
{
    public class AutocompleteResponseDto
    {
        public string Status { get; set; } = "OK";
        public List<PlacePredictionDto> Items { get; set; } = new();
        public string Source { get; set; } = "GOOGLE";
    }

    public class PlacePredictionDto
    {
        public string? Label { get; set; }        // CIDADE - UF
        public string? PlaceId { get; set; }      // placeId do Google
        public string? MainText { get; set; }     // cidade
        public string? SecondaryText { get; set; } // UF
    }
}
