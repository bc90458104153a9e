namespace ZaldeLia.Core.Helpers
{
    /// <summary>
    /// Conversions between UTC and a company's local time.
    /// </summary>
    public static class TimeZoneHelper
    {
        /// <summary>
        /// The zone for an IANA or Windows id, or null when the id is blank or unknown.
        /// </summary>
        public static TimeZoneInfo? ObterTimeZoneInfo(string? timeZoneId)
        {
            if (string.IsNullOrWhiteSpace(timeZoneId)) return null;
            return TimeZoneInfo.TryFindSystemTimeZoneById(timeZoneId.Trim(), out var tz) ? tz : null;
        }

        /// <summary>
        /// A local wall-clock time of the zone as UTC (Kind = Utc), whatever Kind it came with.
        /// </summary>
        public static DateTime ConverterLocalParaUtc(DateTime local, TimeZoneInfo timeZone)
            => TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), timeZone);

        /// <summary>
        /// A UTC time as the zone's wall-clock time; the value is taken as UTC whatever its Kind.
        /// </summary>
        public static DateTime ConverterUtcParaLocal(DateTime utc, TimeZoneInfo timeZone)
            => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), timeZone);
    }
}
