/*
 * Per-company settings for the allowed fulfilment modes and the average delivery and pickup times.
 * Only PermiteEnderecoPadrao defaults to true, and the times stay null when unset.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class TipoEntregaViewModel
    {
        public long IdEmpresa { get; set; }
        public bool PermiteEntrega { get; set; }
        public bool PermiteRetirada { get; set; }
        public bool PermiteConsumoLocal { get; set; }

        public bool PermiteEnderecoManual { get; set; }
        public bool PermiteEnderecoPadrao { get; set; } = true;

        public int? TempoMedioEntregaMinutos { get; set; }
        public int? TempoMedioRetiradaMinutos { get; set; }
    }
}
