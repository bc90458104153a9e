/*
 * Describes when a combo can be ordered: a short status, and a per-day breakdown that pairs the
 * company's opening hours with the combo's time ranges. Time ranges use TimeOnly start and end
 * values. The company times are nullable for days with no hours.
 */
using System;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels;

public class ComboDisponibilidadeStatusViewModel
{
    public bool Disponivel { get; set; }
    public bool TemAgenda { get; set; }
    public string StatusTexto { get; set; } = string.Empty;
}

public class ComboDisponibilidadeViewModel
{
    public int IdCombo { get; set; }
    public string NomeCombo { get; set; } = string.Empty;
    public List<ComboDisponibilidadeDiaViewModel> Dias { get; set; } = new();
}

public class ComboDisponibilidadeDiaViewModel
{
    public int DiaSemana { get; set; }
    public string NomeDia { get; set; } = string.Empty;
    public bool EmpresaAbre { get; set; }
    public TimeOnly? EmpresaHoraInicio { get; set; }
    public TimeOnly? EmpresaHoraFim { get; set; }
    /// <summary>
    /// A new day reads "Fechado" until this text is replaced.
    /// </summary>
    public string FuncionamentoTexto { get; set; } = "Fechado";
    public List<string> PeriodosFuncionamento { get; set; } = new();
    public List<ComboDisponibilidadeFaixaViewModel> Faixas { get; set; } = new();
}

public class ComboDisponibilidadeFaixaViewModel
{
    public int Id { get; set; }
    public TimeOnly HoraInicio { get; set; }
    public TimeOnly HoraFim { get; set; }
}
