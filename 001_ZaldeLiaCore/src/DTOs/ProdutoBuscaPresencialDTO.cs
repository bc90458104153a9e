/*
 * Search hit for in-store sale: product, group, price and whether assembly is required.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class ProdutoBuscaPresencialDTO
{
    public int Id { get; init; }

    public string Nome { get; init; } = string.Empty;

    public string Grupo { get; init; } = string.Empty;

    public int IdGrupo { get; init; }

    /// <summary>
    /// This and the two codes below are nullable, so all of them may be absent.
    /// </summary>
    public string? Sku { get; init; }

    public string? CodigoBarras { get; init; }

    public string? CodigoTerceiro { get; init; }

    public decimal Preco { get; init; }

    public bool ExigeMontagem { get; init; }
}
