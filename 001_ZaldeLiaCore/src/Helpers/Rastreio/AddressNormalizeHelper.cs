using ZaldeLia.Core.Util;

namespace ZaldeLia.Core.Helpers.Rastreio
{
    /// <summary>
    /// Keys and postal codes of the geocoder results.
    /// </summary>
    public static class AddressNormalizeHelper
    {
        /// <summary>
        /// The address key of EnderecoNormalize prefixed with the country: "BR|01310100|SP|...".
        /// </summary>
        public static string BuildKey(string? country, string? state, string? city, string? district, string? street, string? number, string? zip)
            => $"{EnderecoNormalize.Norm(country)}|{EnderecoNormalize.BuildAddressKey(zip, state, city, district, street, number)}";

        /// <summary>
        /// Digits only, left-padded to 8 when a leading zero was lost ("1310100" gives "01310100");
        /// null or no digits give "".
        /// </summary>
        public static string NormalizeZip(string? zip)
        {
            var d = Texto.DigitsOnly(zip ?? "");
            return d.Length is > 0 and < 8 ? d.PadLeft(8, '0') : d;
        }
    }
}
