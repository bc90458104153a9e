/*
 * Describes one order line and a delivery address for in-person orders. Lines must be products
 * with a quantity from 1 to 99; ENTREGA needs every address field except Complemento, and Cep is
 * stored as digits only.
 */
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.DTOs;

public sealed class PedidoPresencialItemDTO
{
    public TipoItemPedidoPresencial Tipo { get; set; } = TipoItemPedidoPresencial.Produto;

    public int IdReferencia { get; set; }

    public int Quantidade { get; set; }

    public string? Observacao { get; set; }
}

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
