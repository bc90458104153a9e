using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZaldeLia.Core.Helpers.EnderecoHelper
{
    public static class CoordenadaHelper
    {
        /// <summary>
        /// Exact power of ten in decimal, avoiding double rounding; 0 gives 1.
        /// </summary>
        private static decimal Pow10(int exp)
        {
            decimal p = 1m;
            for (int i = 0; i < exp; i++) p *= 10m;
            return p;
        }

        private static (int sign, string digits) SplitSignAndDigits(decimal v)
        {
            var sign = v < 0 ? -1 : 1;

            // InvariantCulture para não trazer vírgula como separador de milhar
            var intPart = Math.Abs(decimal.Truncate(v))
                               .ToString("0", CultureInfo.InvariantCulture);

            // fica só com dígitos
            intPart = Regex.Replace(intPart, @"[^0-9]", "");
            // Digits of the whole part only; the fraction is dropped, so 123.9 yields "123".
            return (sign, intPart);
        }

        /// <summary>
        /// Normaliza lat/lng. Aceita:
        /// - decimal normal (lat até ±90, lng até ±180)
        /// - valores escalados sem ponto
        ///   (lat 7 dígitos => 1e6; lat 8/9 dígitos => 1e7; lng => 10^(comprimento-2))
        /// Retorna decimal? já arredondado a 6 casas.
        /// </summary>
        public static decimal? Normalizar(decimal? valor, bool isLatitude)
        {
            if (valor == null) return null;
            var v = valor.Value;

            if (isLatitude)
            {
                // Caso 1: já é decimal “normal” dentro da faixa
                if (Math.Abs(v) <= 90m)
                    return Math.Round(v, 6, MidpointRounding.AwayFromZero);

                // Caso 2: valor único gigante -> dividir por potência de 10
                // 7 dígitos -> 1e6 | 8/9 -> 1e7
                var s = Math.Abs(Math.Truncate(v))
                           .ToString("0", CultureInfo.InvariantCulture);
                int n = s.Length;

                decimal divisor;
                // Example: -3123456 has 7 digits, giving -3.123456; 8 or 9 digits divide by 1e7,
                // any other length gives null.
                if (n == 7) divisor = 1e6m;
                else if (n == 8 || n == 9) divisor = 1e7m;
                else return null;

                var result = (v < 0 ? -1 : 1) * (Math.Abs(v) / divisor);
                if (Math.Abs(result) > 90m) return null;

                return Math.Round(result, 6, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Longitude: se veio normal (±180), garante com correção leve
                if (Math.Abs(v) <= 180m)
                {
                    var lng = v;
                    // Values between -10 and 10 are scaled by 10: -4.5 becomes -45.0. A real
                    // longitude that small cannot pass through unchanged.
                    if (lng != 0m && Math.Abs(lng) < 10m) lng *= 10m; // correção leve
                    if (Math.Abs(lng) > 180m) return null;
                    return Math.Round(lng, 6, MidpointRounding.AwayFromZero);
                }

                var (sign, digits) = SplitSignAndDigits(v);
                if (string.IsNullOrEmpty(digits))
                    return null;

                if (digits.Length < 2) return null;
                // Keeps two integer digits: 403456789 has 9 digits, divided by 1e7 gives
                // 40.3456789. The fraction of v is lost first.
                var divisor = Pow10(digits.Length - 2);

                if (!decimal.TryParse(
                        digits,
                        NumberStyles.None,
                        CultureInfo.InvariantCulture,
                        out var numerador))
                    return null;

                var signed = sign * (numerador / divisor);
                if (Math.Abs(signed) > 180m) return null;

                return Math.Round(signed, 6, MidpointRounding.AwayFromZero);
            }
        }
    }
}
