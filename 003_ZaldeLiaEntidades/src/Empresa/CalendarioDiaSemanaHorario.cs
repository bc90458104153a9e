/*
 * One time window of a CalendarioDiaSemana, joined by IdCalendarioDiaSemana; a date can hold
 * several such rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Empresa
{
    public class CalendarioDiaSemanaHorario
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdCalendarioDiaSemana { get; set; }

        [ForeignKey("IdCalendarioDiaSemana")]
        public virtual CalendarioDiaSemana CalendarioDiaSemana { get; set; }

        [Required]
        public TimeSpan HoraInicio { get; set; }

        [Required]
        public TimeSpan HoraFim { get; set; }

        /// <summary>
        /// Ordem sequences the windows of one date, e.g. 1 for a lunch window and 2 for a dinner
        /// window.
        /// </summary>
        [Required]
        public int Ordem { get; set; }
    }
}
