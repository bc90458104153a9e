/*
 * Holds a store customer's identifiers and profile fields, with Provedor set to "Google" unless
 * another value is given.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class ClienteLojaSessaoViewModel
    {
        public int IdClienteLoja { get; set; }
        public int IdEmpresa { get; set; }

        public string? Nome { get; set; }
        public string? Email { get; set; }
        public string? FotoUrl { get; set; }
        public string Provedor { get; set; } = "Google";
    }
}
