/*
 * Input linking a product to an extra group: allowed flag and optional quantity limits.
 */
namespace ZaldeLia.Core.DTOs;

public class GrupoExtraProdutoInputDTO
{
    public int IdProduto { get; set; }
    public bool Permitido { get; set; }
    public int? QuantidadeMaxima { get; set; }
    public int? QuantidadeMinima { get; set; }
}
