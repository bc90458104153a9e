/*
 * Holds the JWT issuer, audience, signing key and lifetime in minutes, with defaults.
 */
namespace ZaldeLia.Core.DTOs.API
{
    public class JwtOptions
    {
        public string Issuer { get; set; } = "ZaldeLia";
        public string Audience { get; set; } = "ZaldeLiaAudience";
        public string Key { get; set; } = "REPLACE_WITH_JWT_SIGNING_KEY_AT_LEAST_32_CHARS";
        public int ExpiresMinutes { get; set; } = 60;
        /// <summary>
        /// Builds a new instance on every access, so callers never share one.
        /// </summary>
        public static JwtOptions Default => new JwtOptions();
    }
}
