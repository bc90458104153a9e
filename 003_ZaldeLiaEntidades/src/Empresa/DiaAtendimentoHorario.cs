/*
 * One time window within a DiaAtendimento, linked by IdDiaAtendimento, with required start and end
 * times and an Ordem that sequences several windows on the same weekday.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Empresa
{
    public class DiaAtendimentoHorario
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdDiaAtendimento { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("IdDiaAtendimento")]
        public virtual DiaAtendimento DiaAtendimento { get; set; }

        [Required]
        public TimeSpan HoraInicio { get; set; }

        [Required]
        public TimeSpan HoraFim { get; set; }

        [Required]
        public int Ordem { get; set; }
    }
}
