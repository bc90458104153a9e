using System.Text.RegularExpressions;

namespace ZaldeLia.Core.Util
{
    /// <summary>
    /// Keys and comparisons for addresses: accents, case and extra spaces do not count.
    /// </summary>
    public static class EnderecoNormalize
    {
        private static readonly string[] TiposLogradouro =
            { "RUA", "R", "AVENIDA", "AV", "TRAVESSA", "TV", "ALAMEDA", "AL", "ESTRADA", "EST", "RODOVIA", "ROD", "PRACA", "PC" };

        /// <summary>
        /// Upper case without accents, punctuation or repeated spaces: " São  João. " gives "SAO JOAO".
        /// </summary>
        internal static string Norm(string? s)
            => Regex.Replace(Regex.Replace(Texto.StripAccents(s).ToUpperInvariant(), @"[^A-Z0-9]+", " "), @"\s+", " ").Trim();

        /// <summary>
        /// The street name without its type word and spaces: "Av. Paulista" and "Avenida Paulista"
        /// both give "PAULISTA"; null gives "".
        /// </summary>
        public static string StreetKey(string? route)
        {
            var partes = Norm(route).Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (partes.Count > 1 && TiposLogradouro.Contains(partes[0])) partes.RemoveAt(0);
            return string.Concat(partes);
        }

        public static bool UfIgual(string? a, string? b)
            => string.Equals(UFBrasil.NormalizeUfSigla(a), UFBrasil.NormalizeUfSigla(b), StringComparison.Ordinal);

        public static bool EqNorm(string? a, string? b) => Norm(a) == Norm(b);

        /// <summary>
        /// "cep|UF|CITY|DISTRICT|STREETKEY|number"; null when every part is empty.
        /// </summary>
        public static string? BuildAddressKey(string? cepDigits, string? uf, string? cidade, string? bairro, string? rua, string? numero)
        {
            var partes = new[]
            {
                Texto.DigitsOnly(cepDigits), UFBrasil.NormalizeUfSigla(uf), Norm(cidade), Norm(bairro), StreetKey(rua), Texto.DigitsOnly(numero)
            };
            return partes.All(string.IsNullOrEmpty) ? null : string.Join("|", partes);
        }
    }
}
