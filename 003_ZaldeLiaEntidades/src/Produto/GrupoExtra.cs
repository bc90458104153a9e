/*
 * Defines a group of extras for one company, with a name, an order, a status, optional minimum and
 * maximum quantities, and audit fields. Rows in GrupoExtraTamanho, GrupoExtraGrupo and
 * GrupoExtraProduto tie it to sizes, to groups and to single products. Each Extra points to it
 * through IdGrupoExtra.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoExtra
    {
        [Key]
        public int Id { get; set; } // GERADO

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public string CodigoTerceiro { get; set; }

        [Required]
        public string NomeGrupoExtra { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public bool Status { get; set; }

        public string Descricao { get; set; }

        [Required]
        public bool PermiteUsoSabor { get; set; }

        /// <summary>
        /// Both bounds are nullable, so either one can be absent independently of the other.
        /// </summary>
        public int? QuantidadeMaxima { get; set; }

        public int? QuantidadeMinima { get; set; }

        [Required]
        public bool Excluido { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        // Navegação
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }

        /// <summary>
        /// All three link collections start empty, so rows can be added before the group is saved.
        /// </summary>
        public virtual ICollection<GrupoExtraTamanho> GrupoExtraTamanhos { get; set; } = new List<GrupoExtraTamanho>();
        public virtual ICollection<GrupoExtraGrupo> GrupoExtraGrupos { get; set; } = new List<GrupoExtraGrupo>();

        public virtual ICollection<GrupoExtraProduto> GrupoExtraProdutos { get; set; } = new List<GrupoExtraProduto>();

    }
}
