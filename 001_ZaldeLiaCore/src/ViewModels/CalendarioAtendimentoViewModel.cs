/*
 * Describes date-specific calendar entries. The form model holds one date with its Abre flag,
 * reason and time slots, and also lists existing entries as item models. Both classes start their
 * lists empty, so views can loop over them without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels
{
    public class CalendarioAtendimentoItemViewModel
    {
        public int Id { get; set; }

        /// <summary>
        /// DataType.Date makes editor and display templates render only the date part.
        /// </summary>
        [DataType(DataType.Date)]
        public DateTime DataEspecifica { get; set; }

        public bool Abre { get; set; }

        public string? Motivo { get; set; }

        public string? Origem { get; set; }
        public string? ChaveSistema { get; set; }

        public List<AtendimentoHorarioViewModel> Horarios { get; set; } = new();
    }
    public class CalendarioAtendimentoViewModel
    {
        public int Id { get; set; }
        public int IdEmpresa { get; set; }

        [Required]
        [DataType(DataType.Date)]
        public DateTime DataEspecifica { get; set; }

        public string Motivo { get; set; }
        /// <summary>
        /// New entries default to Abre = true, and a post that omits the field keeps this value.
        /// </summary>
        public bool Abre { get; set; } = true;

        public List<AtendimentoHorarioViewModel> Horarios { get; set; } = new();

        public List<CalendarioAtendimentoItemViewModel> Itens { get; set; }
            = new();
    }
}
