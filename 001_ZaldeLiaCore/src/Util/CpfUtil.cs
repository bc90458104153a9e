namespace ZaldeLia.Core.Util
{
    public static class CpfUtil
    {
        /// <summary>
        /// 11 digits give "123.456.789-09"; other lengths are returned as they came.
        /// </summary>
        public static string FormatCpf(string? digits)
        {
            var d = Texto.DigitsOnly(digits);
            if (d.Length != 11) return digits ?? "";
            return $"{d[..3]}.{d.Substring(3, 3)}.{d.Substring(6, 3)}-{d[9..]}";
        }
    }
}
