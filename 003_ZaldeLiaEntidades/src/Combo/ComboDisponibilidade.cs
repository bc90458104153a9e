using System;

namespace ZaldeLia.Entidades.Combo
{
    /// <summary>
    /// Janela de disponibilidade de um combo por dia e faixa de horário.
    /// Um combo pode ter múltiplas janelas (ex.: almoço e jantar diferentes).
    /// </summary>
    public class ComboDisponibilidade
    {
        /// <summary>
        /// One combo can have several windows on the same day, listed by Ordem.
        /// </summary>
        public int Id { get; set; }

        public int IdCombo { get; set; }

        public Combo Combo { get; set; }

        /// <summary>
        /// Dia da semana em que o combo está disponível.
        /// </summary>
        public int DiaSemana { get; set; }

        public TimeOnly HoraInicio { get; set; }

        /// <summary>
        /// If HoraFim is earlier than HoraInicio, a window crossing midnight is not covered by a
        /// simple range check.
        /// </summary>
        public TimeOnly HoraFim { get; set; }

        public int Ordem { get; set; }
    }
}
