/*
 * Holds a company's regular rule for one weekday: whether it opens, optional overall start and end
 * times, a note and audit columns. Split time windows for that weekday are stored as
 * DiaAtendimentoHorario rows in Horarios, and EmpresaContratante lists these rules as
 * DiasAtendimento.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class DiaAtendimento
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [ForeignKey("IdEmpresa")]
        public virtual EmpresaContratante Empresa { get; set; }

        /// <summary>
        /// Range(1, 7) is checked by data-annotation validation, so a value outside one to seven is
        /// only rejected where that validation runs.
        /// </summary>
        [Required]
        [Range(1, 7)]
        public short DiaSemana { get; set; }

        /// <summary>
        /// A new weekday rule starts as open.
        /// </summary>
        [Required]
        public bool Abre { get; set; } = true;

        public TimeSpan? HoraInicio { get; set; }

        public TimeSpan? HoraFim { get; set; }

        public string? Observacao { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }

        [ForeignKey("IdUsuarioCriacao")]
        public virtual Usuario UsuarioCriacao { get; set; }

        [ForeignKey("IdUsuarioAlteracao")]
        public virtual Usuario UsuarioAlteracao { get; set; }

        public virtual ICollection<DiaAtendimentoHorario> Horarios { get; set; } = new List<DiaAtendimentoHorario>();
    }
}
