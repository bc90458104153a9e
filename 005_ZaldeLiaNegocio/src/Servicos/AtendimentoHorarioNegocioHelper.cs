/*
 * Checks and tidies a list of time ranges given as start/end pairs. Entries with neither time set
 * are dropped, and the rest are converted to minutes from midnight. Any range whose end comes
 * before its start is pushed into the next day. The entries are sorted, renumbered and checked
 * pairwise for overlap. The caller gets a success flag, an error message that includes the
 * supplied context text, and the renumbered copies.
 */
using ZaldeLia.Core.ViewModels;

namespace ZaldeLia.Negocio.Servicos;

internal static class AtendimentoHorarioNegocioHelper
{
    /// <summary>
    /// Added to an end time to represent a range that crosses midnight.
    /// </summary>
    private const int MinutosDia = 1440;

    /// <summary>
    /// Example: 22:00–02:00 gives (1320, 120); since 120 &lt; 1320 the end becomes 1560, so the
    /// result is (1320, 1560).
    /// </summary>
    public static (int inicio, int fim) NormalizarPeriodo(TimeSpan inicio, TimeSpan fim)
    {
        var inicioMinutos = (int)inicio.TotalMinutes;
        var fimMinutos = (int)fim.TotalMinutes;

        if (fimMinutos < inicioMinutos)
            fimMinutos += MinutosDia;

        return (inicioMinutos, fimMinutos);
    }

    /// <summary>
    /// Ranges are treated as half-open, so touching ranges such as (480, 600) and (600, 720) do not
    /// overlap, because 600 &lt; 600 is false.
    /// </summary>
    public static bool Sobrepoe((int inicio, int fim) a, (int inicio, int fim) b)
        => a.inicio < b.fim && b.inicio < a.fim;

    public static (bool ok, string erro, List<AtendimentoHorarioViewModel> normalizados) NormalizarEValidar(IEnumerable<AtendimentoHorarioViewModel>? horarios, string contexto)
    {
        // Only entries with both times missing are discarded here; half-filled entries go on and
        // are rejected by the loop below.
        var itens = (horarios ?? Enumerable.Empty<AtendimentoHorarioViewModel>())
            .Where(x => x.HoraInicio.HasValue || x.HoraFim.HasValue)
            .ToList();

        if (itens.Count == 0)
            return (false, $"Informe pelo menos um horário para {contexto}.", new List<AtendimentoHorarioViewModel>());

        foreach (var horario in itens)
        {
            if (!horario.HoraInicio.HasValue || !horario.HoraFim.HasValue)
                return (false, $"Informe início e fim em todos os horários de {contexto}.", new List<AtendimentoHorarioViewModel>());

            if (horario.HoraInicio.Value == horario.HoraFim.Value)
                return (false, $"O horário de início e fim não pode ser igual em {contexto}.", new List<AtendimentoHorarioViewModel>());
        }

        // New objects are built instead of modifying the inputs, and Ordem becomes the 1-based
        // position in start-then-end order.
        var normalizados = itens
            .OrderBy(x => NormalizarPeriodo(x.HoraInicio!.Value, x.HoraFim!.Value).inicio)
            .ThenBy(x => NormalizarPeriodo(x.HoraInicio!.Value, x.HoraFim!.Value).fim)
            .Select((x, index) => new AtendimentoHorarioViewModel
            {
                Id = x.Id,
                HoraInicio = x.HoraInicio,
                HoraFim = x.HoraFim,
                Ordem = index + 1
            })
            .ToList();

        // Every pair is compared using normalized minutes, and the first overlap found rejects the
        // whole list.
        for (var i = 0; i < normalizados.Count; i++)
        {
            var atual = NormalizarPeriodo(normalizados[i].HoraInicio!.Value, normalizados[i].HoraFim!.Value);

            for (var j = i + 1; j < normalizados.Count; j++)
            {
                var outro = NormalizarPeriodo(normalizados[j].HoraInicio!.Value, normalizados[j].HoraFim!.Value);
                if (Sobrepoe(atual, outro))
                    return (false, $"Existem horários sobrepostos em {contexto}.", new List<AtendimentoHorarioViewModel>());
            }
        }

        // Success carries an empty error string.
        return (true, string.Empty, normalizados);
    }
}
