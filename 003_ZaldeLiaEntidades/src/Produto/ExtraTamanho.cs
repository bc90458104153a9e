/*
 * Gives an Extra its Valor for one Tamanho within a company, so the same extra can carry a
 * different value per size. Each row also has an order, an active flag that defaults to true, and
 * audit fields.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class ExtraTamanho
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdExtra { get; set; }

        [Required]
        public int IdTamanho { get; set; }

        [Required]
        public decimal Valor { get; set; }

        public int Ordem { get; set; }

        /// <summary>
        /// Defaults to local time through DateTime.Now when the object is constructed.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        public bool Ativo { get; set; } = true;

        // Navegação
        public virtual EmpresaContratante Empresa { get; set; }
        public virtual Extra Extra { get; set; }
        public virtual Tamanho Tamanho { get; set; }
    }
}
