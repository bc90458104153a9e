/*
 * Holds the address of an in-person order. Complemento is the only part declared nullable; the
 * other six are declared non-null but start out null.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class EnderecoPedidoPresencialDTO
{
    public string Cep { get; set; } = null!;

    public string Endereco { get; set; } = null!;

    public string Numero { get; set; } = null!;

    public string? Complemento { get; set; }

    public string Bairro { get; set; } = null!;

    public string Cidade { get; set; } = null!;

    public string Uf { get; set; } = null!;
}
