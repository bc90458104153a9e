/*
 * Describes one confirmed order line, which can be a product, a split pizza or a combo, with its
 * quantity, total, size and group, combo steps and notes. Chosen extras appear in several forms: a
 * flat list, lists grouped by flavor name, general extras and detailed extra lines.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels;

public class PedidoConfirmacaoViewModel
{
    public int Quantidade { get; set; }
    public decimal Total { get; set; }

    // Identificação do item (produto/pizza/combo)
    public int? IdDivisao { get; set; }
    public int? IdTamanho { get; set; }
    public string? NomeTamanho { get; set; }

    public int? IdGrupo { get; set; }
    public string? NomeGrupo { get; set; }
    public string? IdGruposConcat { get; set; }

    // Flags e meta
    public bool EhCombo { get; set; }
    public int? IdCombo { get; set; }
    public string? NomeCombo { get; set; }
    public List<ComboConfirmacaoPassoViewModel>? PassosCombo { get; set; }
    public bool PermiteObservacoes { get; set; }
    public string? Observacoes { get; set; }
    public bool DivisaoMedia { get; set; }

    public List<ItemPedidoResumoViewModel> Sabores { get; set; } = new();
    public List<ItemPedidoResumoViewModel> Extras { get; set; } = new();
    /// <summary>
    /// Flavor-name keys are compared ignoring case, so "Calabresa" and "calabresa" reach the same
    /// list.
    /// </summary>
    public Dictionary<string, List<ItemPedidoResumoViewModel>> ExtrasPorSabor { get; set; }
        = new(StringComparer.OrdinalIgnoreCase);
    public List<ItemPedidoResumoViewModel> ExtrasGerais { get; set; } = new();
    public List<PedidoItemExtraViewModel>? ExtrasDetalhados { get; set; }
}
