/*
 * Stores one on/off flag for each weekday of a company, linked by IdEmpresa. EmpresaContratante
 * reaches it through a single AtendimentoSemanal reference, not a collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class AtendimentoSemanal
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [ForeignKey("IdEmpresa")]
        public virtual EmpresaContratante Empresa { get; set; }

        /// <summary>
        /// Required on a non-nullable bool is always satisfied, so a day that is never set simply
        /// reads false.
        /// </summary>
        [Required]
        public bool Segunda { get; set; }

        [Required]
        public bool Terca { get; set; }

        [Required]
        public bool Quarta { get; set; }

        [Required]
        public bool Quinta { get; set; }

        [Required]
        public bool Sexta { get; set; }

        [Required]
        public bool Sabado { get; set; }

        [Required]
        public bool Domingo { get; set; }
    }
}
