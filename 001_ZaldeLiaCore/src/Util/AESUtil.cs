using System.Security.Cryptography;

namespace ZaldeLia.Core.Util
{
    public static class AESUtil
    {
        /// <summary>
        /// The key this machine uses: the one already in the machine variable CHAVE_AES_ZALDELIA, or
        /// a new random 256-bit key (Base64) when none is set.
        /// </summary>
        public static string ObterChaveAesSegura()
        {
            var atual = Environment.GetEnvironmentVariable("CHAVE_AES_ZALDELIA", EnvironmentVariableTarget.Machine);
            if (!string.IsNullOrWhiteSpace(atual)) return atual;
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        }
    }
}
