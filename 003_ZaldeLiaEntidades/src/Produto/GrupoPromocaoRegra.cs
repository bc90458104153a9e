/*
 * Holds one discount rule of a GrupoPromocao for a weekday and, optionally, a size.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoPromocaoRegra
    {
        [Key]
        public int Id { get; set; }

        [Required]
        [ForeignKey("GrupoPromocao")]
        public int IdGrupoPromocao { get; set; }

        /// <summary>
        /// The range allows seven values, 0 through 6, and only DataAnnotations validation checks
        /// it.
        /// </summary>
        [Range(0, 6)]
        public int DiaSemana { get; set; }

        public int? IdTamanho { get; set; }

        /// <summary>
        /// numeric(5,2) could hold up to 999.99, but the range caps the value at 0 to 100; for
        /// example, 12.5 is stored as 12.50.
        /// </summary>
        [Column(TypeName = "numeric(5,2)")]
        [Range(0, 100)]
        public decimal PercentualDesconto { get; set; }

        [Column(TypeName = "numeric(10,2)")]
        public decimal? ValorFixoDesconto { get; set; }

        // Navegação
        public virtual GrupoPromocao GrupoPromocao { get; set; }
    }
}
