/*
 * Describes one typography field in a form: a title, the form-field names for font, size and bold,
 * their current values (null when unset) and the list of fonts that may be chosen.
 */
namespace ZaldeLia.Core.ViewModels
{

    public class CampoTipografiaViewModel
    {
        public string Titulo { get; set; } = string.Empty;

        public string NomeFont { get; set; } = string.Empty;
        public string NomeFontSize { get; set; } = string.Empty;
        public string NomeBold { get; set; } = string.Empty;

        public string? ValorFont { get; set; }
        public string? ValorFontSize { get; set; }
        public bool? ValorBold { get; set; }

        public List<string> FontesPermitidas { get; set; } = new();
    }
}
