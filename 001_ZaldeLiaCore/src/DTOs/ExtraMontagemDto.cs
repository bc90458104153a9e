/*
 * Assembly extra keyed by complement id, with price and a default-use flag starting false.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class ExtraMontagemDTO
{
    public int IdComplemento { get; set; }
    public string Nome { get; set; } = string.Empty;
    public string Descricao { get; set; }
    public decimal Preco { get; set; }
    public bool UsoPadrao { get; set; } = false;
}
