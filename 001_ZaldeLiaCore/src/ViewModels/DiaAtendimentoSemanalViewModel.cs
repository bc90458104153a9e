using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Um dia da semana com seus horários de atendimento.
    /// </summary>
    public class DiaAtendimentoItemViewModel
    {
        /// <summary>
        /// Days are numbered 1 to 7 here, unlike the 0 to 6 used by DiaPromocaoVM.
        /// </summary>
        [Range(1, 7)]
        public short DiaSemana { get; set; }

        public string NomeDia { get; set; } = "";

        /// <summary>Dia com expediente.</summary>
        public bool Abre { get; set; }

        /// <summary>
        /// Time slots for the day; only meaningful when Abre is true.
        /// </summary>
        public List<AtendimentoHorarioViewModel> Horarios { get; set; } = new();
    }

    public class DiaAtendimentoSemanalViewModel
    {
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Required only rejects a null list; an empty list still passes.
        /// </summary>
        [Required]
        public List<DiaAtendimentoItemViewModel> Dias { get; set; } = new();
    }
}
