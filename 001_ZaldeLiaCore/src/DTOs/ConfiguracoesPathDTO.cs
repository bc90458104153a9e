/*
 * Holds the configured folder path for group images.
 */
namespace ZaldeLia.Core.DTOs
{
    public class ConfiguracoesPathDTO
    {
        public string CaminhoImagensGrupos { get; set; }
    }
}
