using System.Diagnostics.CodeAnalysis;
using ZaldeLia.Core.Helpers.Endereco;

namespace ZaldeLia.Core.Util
{
    /// <summary>
    /// Small text helpers for comparisons and keys.
    /// </summary>
    public static class Texto
    {
        /// <summary>
        /// Keeps only digits: null gives null, blank gives "".
        /// </summary>
        [return: NotNullIfNotNull(nameof(s))]
        public static string? DigitsOnly(string? s) => s == null ? null : EnderecoNormalizeHelper.Digits(s);

        /// <summary>
        /// Trimmed, upper case and without accents, for comparisons: "São João " gives "SAO JOAO".
        /// </summary>
        public static string StripAccents(string? s) => EnderecoNormalizeHelper.Normalizar(s ?? "");
    }
}
