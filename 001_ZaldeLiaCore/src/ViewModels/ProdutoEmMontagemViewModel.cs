/*
 * Holds a product still being put together: quantity, running total, size, group, notes, the split
 * flag and the chosen flavors and extras. ExtrasPorSabor matches flavor-name keys ignoring case.
 * PedidoConfirmacaoViewModel has these same fields and adds combo, division and detailed-extra
 * data.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels;

public class ProdutoEmMontagemViewModel
{
    public int Quantidade { get; set; }

    public decimal Total { get; set; }

    public int? IdTamanho { get; set; }
    public string? NomeTamanho { get; set; }

    public int? IdGrupo { get; set; }
    public string? NomeGrupo { get; set; }
    public string? IdGruposConcat { get; set; }

    public bool PermiteObservacoes { get; set; }

    public string? Observacoes { get; set; }

    public bool DivisaoMedia { get; set; }

    public List<ItemPedidoResumoViewModel> Sabores { get; set; } = new();

    public List<ItemPedidoResumoViewModel> Extras { get; set; } = new();

    public Dictionary<string, List<ItemPedidoResumoViewModel>> ExtrasPorSabor { get; set; }
        = new(StringComparer.OrdinalIgnoreCase);

    public List<ItemPedidoResumoViewModel> ExtrasGerais { get; set; } = new();
}
