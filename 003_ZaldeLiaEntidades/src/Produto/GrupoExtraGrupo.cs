/*
 * Links a GrupoExtra to a Grupo within a company, so one extra group can be tied to many groups
 * and one group to many extra groups. New links default to active and stamp their creation time in
 * local time.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoExtraGrupo
    {
        [Key]
        public int Id { get; set; } // GERADO

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdGrupoExtra { get; set; }

        [Required]
        public int IdGrupo { get; set; }

        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        /// <summary>
        /// Defaults to true, so a new link is active unless it is turned off.
        /// </summary>
        public bool Ativo { get; set; } = true;

        // ⚙️ Propriedades de navegação
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual GrupoExtra GrupoExtra { get; set; }
        public virtual Grupo Grupo { get; set; }
    }
}
