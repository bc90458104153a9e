/*
 * Defines one Extra inside a GrupoExtra for one company, with a name, an order, an optional added
 * value and an optional quantity limit. Prices per Tamanho are held in ExtraTamanho rows. The
 * creating and changing Usuario are recorded through the IdUsuario fields and their navigations.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class Extra
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdGrupoExtra { get; set; }

        [Required]
        public string CodigoTerceiro { get; set; }

        [Required]
        public string Nome { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public bool Status { get; set; }

        public string Descricao { get; set; }

        /// <summary>
        /// ValorAdicional is nullable, so null and 0 are distinct values here.
        /// </summary>
        public decimal? ValorAdicional { get; set; }

        [Required]
        public bool UsoPadrao { get; set; }

        [Required]
        public bool Excluido { get; set; }

        public int? QuantidadeLimite { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        /// <summary>
        /// The property is nullable, yet a new instance starts at 1 rather than null; null appears
        /// only if it is set that way or read that way from storage.
        /// </summary>
        public int? TipoLimite { get; set; } = 1;

        // Navegação
        public virtual GrupoExtra GrupoExtra { get; set; }
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        public virtual ICollection<ExtraTamanho> ExtraTamanhos { get; set; } = new List<ExtraTamanho>();

    }
}
