/*
 * Reads claims from a JWT without validating its signature or lifetime, and returns null instead
 * of throwing when the token can't be read or the claim is absent.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace ZaldeLia.Core.DTOs.API;

public static class JwtParser
{
    public static int? TryGetEmpresaId(string jwt)
    {
        try
        {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(jwt);

            // Takes the first claim typed empresaId, GroupSid or empresa_id in any letter case; a
            // value that isn't an int also yields null.
            var claim = token.Claims.FirstOrDefault(c =>
                c.Type == "empresaId" ||
                c.Type == ClaimTypes.GroupSid ||
                c.Type.Equals("empresa_id", StringComparison.OrdinalIgnoreCase));

            if (claim != null && int.TryParse(claim.Value, out var id))
                return id;
        }
        catch { }
        return null;
    }
    public static string? TryGetClaim(string jwt, string claimType)
    {
        try
        {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(jwt);
            var claim = token.Claims.FirstOrDefault(c => c.Type == claimType);
            return claim?.Value;
        }
        catch { return null; }
    }
}
