/*
 * Ties a GrupoExtra to a single Produto within a company. Its Permitido and Ativo flags both
 * default to true, and it carries optional minimum and maximum quantities for this one link.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoExtraProduto
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdGrupoExtra { get; set; }

        [Required]
        public int IdProduto { get; set; }

        [Required]
        public bool Permitido { get; set; } = true;

        [Required]
        public bool Ativo { get; set; } = true;

        public int? QuantidadeMaxima { get; set; }

        public int? QuantidadeMinima { get; set; }


        /// <summary>
        /// Unlike the other link tables, DataCriacao has no default here, so it holds
        /// DateTime.MinValue unless it is set before saving.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        // Navegação
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual GrupoExtra GrupoExtra { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
