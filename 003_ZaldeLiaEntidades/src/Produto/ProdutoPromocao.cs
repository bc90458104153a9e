/*
 * Defines a promotion for one product, with a type, an active flag and audit data; its per-day
 * rules sit in the Regras collection of ProdutoPromocaoRegra.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace ZaldeLia.Entidades.Produto
{
    public class ProdutoPromocao
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdProduto { get; set; }

        [Required]
        public bool Ativo { get; set; }

        [Required]
        public TipoPromocao Tipo { get; set; } = TipoPromocao.Percentual;

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }
        public virtual Produto Produto { get; set; }
        /// <summary>
        /// Starts empty, so rules can be added to a new promotion without a null check.
        /// </summary>
        public virtual ICollection<ProdutoPromocaoRegra> Regras { get; set; } = new List<ProdutoPromocaoRegra>();
    }
}
