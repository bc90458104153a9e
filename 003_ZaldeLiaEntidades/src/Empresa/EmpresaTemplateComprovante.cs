/*
 * Stores a receipt template for a company, mapped to table empresa_template_comprovante with every
 * column named explicitly in lower case. The layout lives as JSON in ConteudoDelta, alongside an
 * optional HTML preview, a paper width and separate Ativo and Status flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    [Table("empresa_template_comprovante")]
    public class EmpresaTemplateComprovante
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("id")]
        public int Id { get; set; }

        [Required]
        [Column("idempresa")]
        public int IdEmpresa { get; set; }

        [Required]
        [Column("nome")]
        [MaxLength(120)]
        public string Nome { get; set; } = "";

        // mm (58 ou 80)
        [Required]
        [Column("larguramm")]
        public int LarguraMm { get; set; } = 58;

        /// <summary>
        /// LarguraRealMm is optional and kept beside LarguraMm, which defaults to 58.
        /// </summary>
        [Column("largurarealmm")]
        public int? LarguraRealMm { get; set; }

        /// <summary>
        /// A new template starts inactive but with Status true.
        /// </summary>
        [Required]
        [Column("ativo")]
        public bool Ativo { get; set; } = false;

        [Required]
        [Column("status")]
        public bool Status { get; set; } = true;

        /// <summary>
        /// jsonb is a PostgreSQL type; the default "{}" gives this required column a valid empty
        /// JSON object.
        /// </summary>
        [Required]
        [Column("conteudodelta", TypeName = "jsonb")]
        public string ConteudoDelta { get; set; } = "{}";

        [Column("htmlpreview")]
        public string HtmlPreview { get; set; }

        [Required]
        [Column("datacriacao")]
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        [Column("dataalteracao")]
        public DateTime? DataAlteracao { get; set; }
        
        /// <summary>
        /// The creator id is nullable here, unlike the required creator ids on the other company
        /// entities.
        /// </summary>
        [Column("idusuariocriacao")]
        public int? IdUsuarioCriacao { get; set; }
        
        [Column("idusuarioalteracao")]
        public int? IdUsuarioAlteracao { get; set; }

        // Navigation properties
        [ForeignKey("IdEmpresa")]
        public virtual EmpresaContratante EmpresaContratante { get; set; }
        
        [ForeignKey("IdUsuarioCriacao")]
        public virtual Usuario UsuarioCriacao { get; set; }
        
        [ForeignKey("IdUsuarioAlteracao")]
        public virtual Usuario UsuarioAlteracao { get; set; }
    }
}
