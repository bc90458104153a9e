/*
 * Defines a size that a company offers, with a name, order, third-party code, active and deleted
 * flags, and audit fields. It is the shared side of several link entities: ProdutoTamanho,
 * TamanhoDivisao, GrupoTamanho, GrupoExtraTamanho and ExtraTamanho.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace ZaldeLia.Entidades.Produto
{
    public class Tamanho
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public string Nome { get; set; }

        public bool Ativo { get; set; } = true;

        public int Ordem { get; set; }

        public string? CodigoTerceiro { get; set; }

        public bool Excluido { get; set; } = false;
        public string? Descricao { get; set; }
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }
        public int IdUsuarioCriacao { get; set; }
        public int? IdUsuarioAlteracao { get; set; }

        public virtual  EmpresaContratante Empresa { get; set; }
        /// <summary>
        /// None of these collections has an initialiser, so each stays null on a new instance until
        /// assigned or loaded.
        /// </summary>
        public virtual ICollection<ProdutoTamanho> ProdutoTamanhos { get; set; }
        public virtual ICollection<TamanhoDivisao> TamanhoDivisoes { get; set; }
        public virtual ICollection<GrupoTamanho> GrupoTamanhos { get; set; }
        public virtual ICollection<GrupoExtraTamanho> GrupoExtraTamanhos { get; set; }
        public virtual ICollection<ExtraTamanho> ExtraTamanhos { get; set; }

    }
}
