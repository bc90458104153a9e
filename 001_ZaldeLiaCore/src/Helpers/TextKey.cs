namespace ZaldeLia.Core.Helpers
{
    public static class TextKey
    {
        /// <summary>
        /// Key for third-party codes: trimmed and upper case, null gives "" (the rule the import
        /// upserts key rows by).
        /// </summary>
        public static string NormalizeKey(string? s) => (s ?? string.Empty).Trim().ToUpperInvariant();
    }
}
