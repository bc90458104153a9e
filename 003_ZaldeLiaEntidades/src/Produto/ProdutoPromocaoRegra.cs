/*
 * One rule of a ProdutoPromocao: a weekday, an optional size, and a percentage or a fixed
 * discount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Produto
{
    public class ProdutoPromocaoRegra
    {
        [Key]
        public int Id { get; set; }

        [Required]
        [ForeignKey("ProdutoPromocao")]
        public int IdProdutoPromocao { get; set; }

        /// <summary>
        /// Range accepts 0 through 6 inclusive, which is seven values; 7 fails validation.
        /// </summary>
        [Range(0, 6)]
        public int DiaSemana { get; set; }

        public int? IdTamanho { get; set; }

        /// <summary>
        /// Range caps this at 100, while numeric(5,2) could hold up to 999.99; for example, 12.5 is
        /// kept as 12.50.
        /// </summary>
        [Range(0, 100)]
        [Column(TypeName = "numeric(5,2)")]
        public decimal PercentualDesconto { get; set; }
        public virtual ProdutoPromocao ProdutoPromocao { get; set; }
        public decimal? ValorFixoDesconto { get; set; }
    }
}
