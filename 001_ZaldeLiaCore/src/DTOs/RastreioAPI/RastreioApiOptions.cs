/*
 * Base URL and request timeout in seconds, 15 by default.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI
{
    public class RastreioApiOptions
    {
        public string BaseUrl { get; set; } = "";
        public int TimeoutSeconds { get; set; } = 15;
    }
}
