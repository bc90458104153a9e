/*
 * Reads the company id from a user's first "empresa_id" claim, returning null when that claim is
 * missing or is not an integer.
 */
using System.Security.Claims;

namespace ZaldeLia.Core.DTOs.API
{
    public static class ClaimsPrincipalExtensions
    {
        public static int? GetEmpresaId(this ClaimsPrincipal user)
        {
            var claim = user.FindFirst("empresa_id")?.Value;

            if (int.TryParse(claim, out var empresaId))
                return empresaId;

            return null;
        }
    }
}
