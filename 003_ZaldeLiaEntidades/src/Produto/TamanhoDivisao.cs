/*
 * Links a Tamanho to a Divisao within a company, with an active flag and creation and change audit
 * fields.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class TamanhoDivisao
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdTamanho { get; set; }

        [Required]
        public int IdDivisao { get; set; }

        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Defaults to local clock time at construction; the creator id starts at 0 and the change
        /// fields start null.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Tamanho Tamanho { get; set; }
        public virtual Divisao Divisao { get; set; }
    }
}
