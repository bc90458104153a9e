/*
 * Turns an integer id into a short URL-safe token by AES-encrypting its bytes with a fixed
 * internal key and a zero IV, and turns the token back. CodificarId and DecodificarId must share
 * the key, IV and character mapping for the round trip to work.
 */
using System.Security.Cryptography;
using System.Text;

namespace ZaldeLia.Core.Utils
{
    public static class CriptografiaUtil
    {
        private static readonly string ChaveInterna = "CHAVE_AES_16BYTE"; // 16 chars

        public static string CodificarId(int id)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(ChaveInterna);
            aes.IV = new byte[16];

            using var enc = aes.CreateEncryptor();
            byte[] data = BitConverter.GetBytes(id);
            // Default Aes settings pad the 4 id bytes to one 16-byte block, so Base64 gives 24
            // chars ending in "==", which are trimmed to 22.
            byte[] crypted = enc.TransformFinalBlock(data, 0, data.Length);

            return Convert.ToBase64String(crypted)
                .Replace("=", "")
                .Replace("+", "-")
                .Replace("/", "_");
        }

        public static int? DecodificarId(string hash)
        {
            try
            {
                // Restores the trimmed padding, so 22 chars become 24 again.
                string base64 = hash.Replace("-", "+").Replace("_", "/");
                while (base64.Length % 4 != 0) base64 += "=";

                byte[] crypted = Convert.FromBase64String(base64);
                if (crypted.Length != 16) return null;

                using var aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(ChaveInterna);
                aes.IV = new byte[16];

                using var dec = aes.CreateDecryptor();
                byte[] data = dec.TransformFinalBlock(crypted, 0, crypted.Length);
                if (data.Length != sizeof(int)) return null;

                return BitConverter.ToInt32(data, 0);
            }
            catch
            {
                // Null input, bad Base64 and padding failures all end here as null.
                return null;
            }
        }
    }
}
