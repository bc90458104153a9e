namespace ZaldeLia.Core.DTOs;

/// <summary>
/// Element types that lists name and no code fills or reads yet.
/// </summary>
public sealed class ComboPresencialDTO
{
}

public sealed class ComandaPedidoItemDTO
{
}

public sealed class PedidoItemImpressaoDTO
{
}
