/*
 * Payment method configured per company. It holds an external code, a name, a display order,
 * active and online flags, change and percentage-fee settings, bank and Pix recipient details, and
 * audit fields.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Empresa
{
    public class FormaPagamento
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Required and limited to 60 characters, so the empty default must be replaced before
        /// validation passes.
        /// </summary>
        [Required]
        [StringLength(60)]
        public string CodigoTerceiro { get; set; } = string.Empty;

        [Required]
        [StringLength(120)]
        public string Nome { get; set; } = string.Empty;

        [StringLength(250)]
        public string Descricao { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public bool Status { get; set; } = true;

        /// <summary>
        /// New methods are offered online by default, while PermiteTroco below defaults to false.
        /// </summary>
        public bool DisponivelOnline { get; set; } = true;

        public string NomeDestinatario { get; set; }

        public string Banco { get; set; }

        public bool PermiteTroco { get; set; } = false;

        /// <summary>
        /// Null means no fee is set, which is distinct from a fee of zero.
        /// </summary>
        public decimal? TaxaPercentual { get; set; }

        [MaxLength(200)]
        public string ChavePix { get; set; }

        /// <summary>
        /// Defaults to UTC time at construction.
        /// </summary>
        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        public virtual EmpresaContratante Empresa { get; set; }

        public virtual Usuario UsuarioCriacao { get; set; }

        public virtual Usuario UsuarioAlteracao { get; set; }
    }
}
