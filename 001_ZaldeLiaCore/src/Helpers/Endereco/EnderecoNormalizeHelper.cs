/*
 * Builds accent- and case-insensitive comparison keys and digit-only strings from free text;
 * Normalizar returns an empty string, never null, for blank input.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace ZaldeLia.Core.Helpers.Endereco
{
    /// <summary>
    /// Normalização LEVE: apenas para COMPARAÇÕES (insensibilidade a acento/caixa).
    /// NÃO usar como valor salvo.
    /// </summary>
    public static class EnderecoNormalizeHelper
    {
        public static string Normalizar(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return string.Empty;
            s = s.Trim().ToUpperInvariant();
            // FormD splits letters like Ã into a base letter plus a non-spacing mark, which the
            // loop drops, so "são paulo" becomes "SAO PAULO".
            var formD = s.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder(formD.Length);
            foreach (var ch in formD)
            {
                var cat = CharUnicodeInfo.GetUnicodeCategory(ch);
                if (cat != UnicodeCategory.NonSpacingMark) sb.Append(ch);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string Digits(string? s)
            => string.IsNullOrWhiteSpace(s) ? "" : new string(s.Where(char.IsDigit).ToArray());
    }
}
