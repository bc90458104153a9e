/*
 * Holds a single logo url string in a lowercase property named url.
 */
namespace ZaldeLia.Core.DTOs
{
    public class LogoResponse
    {
        public string url { get; set; }
    }
}
