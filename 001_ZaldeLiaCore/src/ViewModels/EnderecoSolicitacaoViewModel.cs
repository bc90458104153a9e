/*
 * Address request form sent for a company, optionally tied to a client user. It has required
 * address parts with length limits, a request type that defaults to Novo, and coordinates posted
 * as text. LatitudeInv and LongitudeInv stay as bound until NormalizeForValidate parses them from
 * LatNorm and LngNorm. GoogleMapsUrl reads only those parsed values.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using ZaldeLia.Core.Util;
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.ViewModels
{
    public class EnderecoSolicitacaoViewModel
    {
        [Required]
        public int IdEmpresa { get; set; }

        public int? IdUsuarioCliente { get; set; }

        [Required]
        [StringLength(2)]
        public string Uf { get; set; }

        [Required]
        [StringLength(128)]
        public string Cidade { get; set; }

        [Required]
        [StringLength(128)]
        public string Bairro { get; set; }

        [Required]
        [StringLength(256)]
        public string Rua { get; set; }

        [Required]
        [StringLength(32)]
        public string Numero { get; set; }

        [StringLength(16)]
        public string Cep { get; set; }

        [StringLength(256)]
        public string Complemento { get; set; }

        [StringLength(500)]
        public string Observacao { get; set; }

        [Required]
        public EnderecoSolicitacaoTipo Tipo { get; set; } = EnderecoSolicitacaoTipo.Novo;

        public string LatNorm { get; set; }

        public string LngNorm { get; set; }

        public double? LatitudeInv { get; set; }

        public double? LongitudeInv { get; set; }

        /// <summary>
        /// Returns null unless both coordinates parsed; values are written with InvariantCulture,
        /// so -23.5 and -46.6 give q=-23.5,-46.6 and never a comma as the decimal mark.
        /// </summary>
        public string GoogleMapsUrl
        {
            get
            {
                if (!LatitudeInv.HasValue || !LongitudeInv.HasValue) return null;
                return $"https://www.google.com/maps?q={LatitudeInv.Value.ToString(CultureInfo.InvariantCulture)},{LongitudeInv.Value.ToString(CultureInfo.InvariantCulture)}";
            }
        }

        /// <summary>
        /// Normaliza UF e CEP e preenche LatitudeInv / LongitudeInv a partir de LatNorm / LngNorm (InvariantCulture).
        /// </summary>
        public void NormalizeForValidate()
        {
            // A blank UF is left unchanged; otherwise it is replaced by the normalized sign.
            if (!string.IsNullOrWhiteSpace(Uf))
                Uf = UFBrasil.NormalizeUfSigla(Uf);

            // Keeps only digits, so 01310-100 becomes 01310100, and an input with no digits turns
            // into null instead of an empty string.
            var cepDigits = Texto.DigitsOnly(Cep);
            Cep = string.IsNullOrWhiteSpace(cepDigits) ? null : cepDigits;

            // Each call overwrites both numbers from the text fields, so an unparsable text clears
            // a value set earlier.
            LatitudeInv = TryParseInv(LatNorm);
            LongitudeInv = TryParseInv(LngNorm);
        }

        /// <summary>
        /// Parses with NumberStyles.Float under InvariantCulture: a sign, a dot decimal point and
        /// an exponent are accepted. A thousands or comma separator is not, so -23.55 gives -23.55
        /// while -23,55 gives null.
        /// </summary>
        private static double? TryParseInv(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
                return v;
            return null;
        }
    }
}
