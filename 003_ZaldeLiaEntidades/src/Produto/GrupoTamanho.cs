/*
 * Links a Grupo to a Tamanho within a company, with an active flag and creation and change audit
 * fields. IdGrupo and IdTamanho back the Grupo and Tamanho navigations.
 */
using ZaldeLia.Entidades.Produto;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoTamanho
    {
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// Unlike the link ids, IdEmpresa has no Required, though as an int it always holds a
        /// value.
        /// </summary>
        public int IdEmpresa { get; set; }

        // =======================
        // RELACIONAMENTOS
        // =======================
        [Required]
        public int IdGrupo { get; set; }

        [Required]
        public int IdTamanho { get; set; }

        // =======================
        // CONTROLE
        // =======================

        public bool Ativo { get; set; } = true;

        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Defaults to local clock time at construction.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        // =======================
        // NAVEGAÇÃO
        // =======================
        public virtual Grupo Grupo { get; set; }
        public virtual Tamanho Tamanho { get; set; }
    }
}
