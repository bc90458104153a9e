/*
 * Records one image file of a product, with its name, path, display order and creator, linked to
 * Produto, EmpresaContratante and Usuario through the matching id fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Produto
{
    public class ProdutoImagem
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdProduto { get; set; }

        /// <summary>
        /// Both strings lack initialisers, so they start null and Required fails validation until
        /// they are set.
        /// </summary>
        [Required]
        public string NomeArquivo { get; set; }

        [Required]
        public string CaminhoArquivo { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public virtual Produto Produto { get; set; }
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }
    }
}
