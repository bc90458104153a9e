/*
 * Holds one tracking pixel setting; Criar builds it with the id passed through NormalizarPixelId,
 * and PodeRastrear reports whether the setting can be used.
 */
namespace ZaldeLia.Core.DTOs
{
    public class MetaPixelConfiguracaoDTO
    {
        public string Nome { get; set; }
        public string PixelId { get; set; }
        public bool Ativo { get; set; }
        public bool Producao { get; set; }
        /// <summary>
        /// False when Ativo is false or PixelId is blank; a PixelId assigned directly skips
        /// normalization.
        /// </summary>
        public bool PodeRastrear => Ativo && !string.IsNullOrWhiteSpace(PixelId);

        /// <summary>
        /// Returns null for null, blank, or any text with a non-digit after trimming: " 123 " gives
        /// "123", "12a" gives null.
        /// </summary>
        public static string NormalizarPixelId(string pixelId)
        {
            if (string.IsNullOrWhiteSpace(pixelId))
            {
                return null;
            }

            pixelId = pixelId.Trim();
            if (!pixelId.All(char.IsDigit))
            {
                return null;
            }

            return pixelId;
        }

        public static MetaPixelConfiguracaoDTO Criar(string nome, string pixelId, bool ativo, bool producao = false)
        {
            return new MetaPixelConfiguracaoDTO
            {
                Nome = nome,
                PixelId = NormalizarPixelId(pixelId),
                Ativo = ativo,
                Producao = producao
            };
        }
    }
}
