namespace ZaldeLia.Core.Util
{
    public static class TelefoneUtil
    {
        /// <summary>
        /// Keeps only digits; null gives "".
        /// </summary>
        public static string OnlyDigits(string? s) => Texto.DigitsOnly(s);

        /// <summary>
        /// 11 digits give "(11) 98765-4321", 10 give "(11) 3333-4444"; other lengths are returned
        /// as they came.
        /// </summary>
        public static string FormatPhoneBr(string? digits)
        {
            var d = OnlyDigits(digits);
            return d.Length switch
            {
                11 => $"({d[..2]}) {d.Substring(2, 5)}-{d[7..]}",
                10 => $"({d[..2]}) {d.Substring(2, 4)}-{d[6..]}",
                _ => digits ?? ""
            };
        }
    }
}
