/*
 * Describes a company's catalogue product that belongs to a Grupo and optionally to a Divisao. It
 * holds a third-party code, barcode, SKU, base price, limits and audit fields. Prices per size
 * live in ProdutoTamanho rows, images in ProdutoImagem and an optional promotion in
 * ProdutoPromocao. Two NotMapped flags travel with the object but are not stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Produto
{
    public class Produto
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdGrupo { get; set; } // Agora pertence a um Grupo

        [Required]
        public string CodigoTerceiro { get; set; } // Código do terceiro da api

        public string? CodigoBarras { get; set; } 
        public string? Sku { get; set; }
        /// <summary>
        /// NotMapped keeps both flags out of the table; they default to false and exist only on the
        /// in-memory instance.
        /// </summary>
        [NotMapped]
        public bool SkuAutomatico { get; set; } = false;

        [NotMapped]
        public bool RegenerarSku { get; set; } = false;

        [Required]
        public string Nome { get; set; }

        [Required]
        public int Ordem { get; set; } // Ordena dentro do Grupo

        [Required]
        public bool Status { get; set; }

        public bool Excluido { get; set; } = false;

        public int? IdDivisao { get; set; }
        /// <summary>
        /// Nullable, but a new instance starts at 1.
        /// </summary>
        public int? TipoLimite { get; set; } = 1;

        [Required]
        public decimal ValorBase { get; set; }

        public string? Descricao { get; set; }

        public int? QuantidadeLimite { get; set; }

        /// <summary>
        /// Has no default, so an unset DataCriacao stays DateTime.MinValue, and Required cannot
        /// catch that on a value type.
        /// </summary>
        [Required]
        public DateTime DataCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        [Required]
        public int IdUsuarioCriacao { get; set; }
        public int? IdUsuarioAlteracao { get; set; }
        public virtual Grupo Grupo { get; set; }
        public virtual Divisao Divisao { get; set; }
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario? UsuarioAlteracao { get; set; }
        public virtual ProdutoPromocao? Promocao { get; set; }
        /// <summary>
        /// ProdutoImagems starts null, while the two collections below start as empty lists.
        /// </summary>
        public virtual ICollection<ProdutoImagem>? ProdutoImagems { get; set; }

        public virtual ICollection<ProdutoTamanho>? ProdutoTamanhos { get; set; } = new List<ProdutoTamanho>();
        public virtual ICollection<GrupoExtraProduto>? GrupoExtraProdutos { get; set; } = new List<GrupoExtraProduto>();
    }
}
