/*
 * Defines a Grupo for one company, with a name, a third-party code, an order, a status and audit
 * fields. Link tables connect it to the rest of the model: GrupoDivisao to divisions, GrupoTamanho
 * to sizes and GrupoExtraGrupo to extra groups. It also holds its images and an optional
 * GrupoPromocao.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class Grupo
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public string Nome { get; set; }

        [Required]
        public string CodigoTerceiro { get; set; }

        public string Agrupamento { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public bool Status { get; set; }

        public bool PermiteContinuo { get; set; }

        public bool Excluido { get; set; }

        public string Descricao { get; set; }

        // FK para TipoUso
        public int IdTipoUso { get; set; }

        public bool PermiteObs { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        // Navegação
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual TipoUso TipoUso { get; set; }

        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }

        /// <summary>
        /// Unlike the link collections below, this one has no initializer, so it is null on a new
        /// instance until it is assigned or loaded.
        /// </summary>
        public virtual ICollection<GrupoImagem> GrupoImagems { get; set; }
        /// <summary>
        /// One-to-one: a group has this single promotion navigation, and the promotion's IdGrupo
        /// points back here.
        /// </summary>
        public virtual GrupoPromocao Promocao { get; set; } // Cria a relação 1:1
        public virtual ICollection<GrupoDivisao> GrupoDivisoes { get; set; } = new List<GrupoDivisao>();
        public virtual ICollection<GrupoTamanho> GrupoTamanhos { get; set; } = new List<GrupoTamanho>();
        public virtual ICollection<GrupoExtraGrupo> GrupoExtraGrupos { get; set; } = new List<GrupoExtraGrupo>();
    }
}
