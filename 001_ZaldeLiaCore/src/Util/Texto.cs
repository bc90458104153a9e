using System.Globalization;
using System.Text;
using ZaldeLia.Core.Helpers.Endereco;

namespace ZaldeLia.Core.Util
{
    /// <summary>
    /// Small text helpers for comparisons and keys.
    /// </summary>
    public static class Texto
    {
        /// <summary>
        /// Keeps only digits; null or blank gives "".
        /// </summary>
        public static string DigitsOnly(string? s) => EnderecoNormalizeHelper.Digits(s);

        /// <summary>
        /// Removes accents and keeps the case: "São João" gives "Sao Joao".
        /// </summary>
        public static string StripAccents(string? s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var formD = s.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder(formD.Length);
            foreach (var ch in formD)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark) sb.Append(ch);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
