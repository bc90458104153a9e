/*
 * One service-hours interval with optional start and end times and a sort position.
 */
using System;

namespace ZaldeLia.Core.ViewModels
{
    public class AtendimentoHorarioViewModel
    {
        public int Id { get; set; }
        public TimeSpan? HoraInicio { get; set; }
        public TimeSpan? HoraFim { get; set; }
        public int Ordem { get; set; }
    }
}
