/*
 * Holds one group's pizza-box assembly options for in-store ordering: sizes, divisions, product
 * sections and extra groups, each list starting empty rather than null.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

public sealed class CaixaGrupoMontagemDTO
{
    public int IdGrupo { get; set; }
    public string NomeGrupo { get; set; } = string.Empty;

    public string? Agrupamento { get; set; }

    public bool DivisaoMedia { get; set; }

    /// <summary>
    /// Defaults to true, so quantity entry is allowed unless a caller clears it.
    /// </summary>
    public bool PermiteQuantidadePedido { get; set; } = true;

    public int? IdTamanhoSelecionado { get; set; }

    public List<TamanhoPresencialDTO> Tamanhos { get; set; } = new();

    public List<DivisaoPresencialDTO> Divisoes { get; set; } = new();

    public List<CaixaGrupoProdutosDTO> Secoes { get; set; } = new();

    public List<GrupoExtraMontagemDTO> GrupoExtras { get; set; } = new();
}
