/*
 * Records a date-specific opening rule for a company: whether it opens on DataEspecifica, optional
 * start and end times, reason and source text, and audit columns for who created or last changed
 * it. Finer time windows for that date hang off it as CalendarioDiaSemanaHorario rows in Horarios.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class CalendarioDiaSemana
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [ForeignKey("IdEmpresa")]
        public virtual EmpresaContratante Empresa { get; set; }

        /// <summary>
        /// DataType.Date is display metadata only; the property stays a DateTime and keeps any time
        /// part it is given.
        /// </summary>
        [Required]
        [DataType(DataType.Date)]
        public DateTime DataEspecifica { get; set; }

        [Required]
        public bool Abre { get; set; }

        public TimeSpan? HoraInicio { get; set; }
        public TimeSpan? HoraFim { get; set; }

        public string? Motivo { get; set; }
        public string? Origem { get; set; }
        public string? ChaveSistema { get; set; }

        /// <summary>
        /// Defaults to the server's local clock through DateTime.Now, not UTC.
        /// </summary>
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

        public virtual ICollection<CalendarioDiaSemanaHorario> Horarios { get; set; } = new List<CalendarioDiaSemanaHorario>();
    }
}
