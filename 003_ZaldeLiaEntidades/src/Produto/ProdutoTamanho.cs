/*
 * Sets the price of one product in one size for a company, with an active flag, display order and
 * audit fields, linking Produto and Tamanho through IdProduto and IdTamanho.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class ProdutoTamanho
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdProduto { get; set; }

        [Required]
        public int IdTamanho { get; set; }

        /// <summary>
        /// Has no column type attribute, unlike the numeric(12,2) money fields in Pedido, so its
        /// precision comes from the mapping defaults.
        /// </summary>
        [Required]
        public decimal Valor { get; set; }

        [Required]
        public bool Ativo { get; set; } = true;

        public int Ordem { get; set; } = 0;

        /// <summary>
        /// Defaults to local clock time at construction.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }


        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual Tamanho Tamanho { get; set; }
    }
}
