/*
 * Lists a postal code served by a company, with an optional delivery fee, an optional order value
 * tied to free delivery, and creation and change audit fields. EmpresaContratante collects these
 * rows as CepsPermitidos.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class CepEmpresa
    {
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Capped at 10 characters, which fits a CEP written with its hyphen, such as 12345-678 at
        /// nine characters.
        /// </summary>
        [Required]
        [StringLength(10)]        
        public string Cep { get; set; } = default!;

        /// <summary>
        /// decimal(10,2) keeps two decimal places and up to eight integer digits, e.g. 15.50.
        /// </summary>
        [Column(TypeName = "decimal(10,2)")]
        public decimal? ValorTaxaEntrega { get; set; }

        [Column(TypeName = "decimal(10,2)")]
        public decimal? ValorMinimoEntregaGratis { get; set; }

        [Required]
        public int IdEmpresa { get; set; }
        
        [ForeignKey("IdEmpresa")]
        public virtual EmpresaContratante Empresa { get; set; } = default!;

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        
        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }
        
        public int? IdUsuarioAlteracao { get; set; }
        
        // Navigation properties
        public virtual Usuario UsuarioCriacao { get; set; } = default!;
        public virtual Usuario UsuarioAlteracao { get; set; } = default!;
    }
}
