using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    /// <summary>
    /// Regra de taxa de entrega configurada por empresa.
    /// </summary>
    [Table("taxa_entrega_regra")]
    public class TaxaEntregaRegra
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [ForeignKey(nameof(IdEmpresa))]
        public virtual EmpresaContratante Empresa { get; set; }

        /// <summary>
        /// Tipo says which group of fields applies: distance band, CEP region or fixed fee; the
        /// other groups stay null.
        /// </summary>
        [Required]
        public TipoRegraEntrega Tipo { get; set; }

        #region Faixa de distância

        /// <summary>Distância mínima para a faixa valer.</summary>
        [Column(TypeName = "decimal(8,2)")]
        public decimal? DistanciaMinKm { get; set; }

        /// <summary>Distância máxima da faixa.</summary>
        [Column(TypeName = "decimal(8,2)")]
        public decimal? DistanciaMaxKm { get; set; }

        /// <summary>
        /// Obsoleta: o valor da faixa agora é <see cref="ValorTaxaFixa"/>.
        /// </summary>
        [Obsolete("Use DistanciaMinKm/DistanciaMaxKm + ValorTaxaFixa como valor da faixa.")]
        [Column(TypeName = "decimal(10,2)")]
        public decimal? ValorTaxaPorKm { get; set; }

        #endregion

        #region Faixa de CEP
        /// <summary>
        /// Eight digits with no mask, so "01001-000" must be stored as "01001000" to fit and to
        /// match.
        /// </summary>
        [StringLength(8)]
        public string Cep { get; set; } // 8 dígitos sem máscara

        [StringLength(100)]
        public string Cidade { get;set; } // Cidade da região de entrega com taxa específica

        [StringLength(120)]
        public string Bairro { get; set; }

        [StringLength(200)]
        public string Rua { get; set; }

        // Fim Faixa de CEP
        #endregion

        #region Taxa fixa
        [Column(TypeName = "decimal(10,2)")]
        public decimal? ValorTaxaFixa { get; set; }
        #endregion

        /// <summary>
        /// Order value from which delivery is free; null means the rule never waives the fee.
        /// </summary>
        [Column(TypeName = "decimal(10,2)")]
        public decimal? ValorMinimoEntregaGratis { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }

        /// <summary>
        /// Rules are turned off rather than deleted, keeping their audit fields.
        /// </summary>
        public bool Ativo { get; set; } = true;
    }
}
