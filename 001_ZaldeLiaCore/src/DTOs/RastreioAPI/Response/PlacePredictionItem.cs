namespace ZaldeLia.Core.DTOs.RastreioAPI.Response
{
    /// <summary>
    /// One autocomplete suggestion; no member is read yet.
    /// </summary>
    public class PlacePredictionItem
    {
    }
}
