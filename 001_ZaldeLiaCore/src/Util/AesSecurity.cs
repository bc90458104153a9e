using System.Security.Cryptography;
using System.Text;

namespace ZaldeLia.Core.Util
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) of short texts. The key text is hashed with SHA-256 into the AES key; the
    /// result is Base64 of a random IV followed by the cipher text.
    /// </summary>
    public static class AesSecurity
    {
        public static string Encrypt(string texto, string chave)
        {
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(chave));
            aes.GenerateIV();
            var cifrado = aes.EncryptCbc(Encoding.UTF8.GetBytes(texto ?? ""), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cifrado).ToArray());
        }

        public static string Decrypt(string textoCifrado, string chave)
        {
            var dados = Convert.FromBase64String(textoCifrado);
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(chave));
            var iv = dados[..16];
            return Encoding.UTF8.GetString(aes.DecryptCbc(dados[16..], iv));
        }
    }
}
