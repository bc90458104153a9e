/*
 * Result of creating an in-store order: flag, message, optional order id, total and attendance id.
 */
namespace ZaldeLia.Core.DTOs;

public sealed class CriarPedidoPresencialResultado
{
    public bool Sucesso { get; init; }
    public string Mensagem { get; init; } = string.Empty;
    public int? IdPedido { get; init; }
    public decimal ValorTotal { get; init; }
    public long IdAtendimento { get; init; }
}
