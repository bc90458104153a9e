using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// Coluna da tela de vínculo grupo↔produto: um grupo e os itens possíveis.
/// </summary>
public class LinkExtraGrupoViewModel
{
    public int Id { get; set; }

    public string NomeBotao { get; set; } = null!;

    /// <summary>
    /// Minimum and maximum item counts for the group; nothing here checks that the minimum does not
    /// exceed the maximum.
    /// </summary>
    public int QuantidadeMax { get; set; }
    public int QuantidadeMin { get; set; }

    /// <summary>Chave do modal (gerada na action a partir do id + conteúdo).</summary>
    public string ModalKey { get; set; } = null!;

    /// <summary>
    /// IdSabor and NomeSabor are set only where flavour use applies; otherwise they may be null.
    /// </summary>
    public bool PermiteUsoSabor { get; set; }
    public int? IdSabor { get; set; }
    public string? NomeSabor { get; set; }
    public List<LinkExtraItemViewModel> Itens { get; set; } = new();
}

public class LinkExtraItemViewModel
{
    public int Id { get; set; }
 
    public string Nome { get; set; } = "";

    public decimal Preco { get; set; } 

    public int IdGrupoExtra { get; set; }

    /// <summary>Preenchido na action a partir do contexto do pedido.</summary>
    public bool? Selecionado { get; set; }

    /// <summary>
    /// Null when no size applies to the item.
    /// </summary>
    public int? IdTamanhoAplicado { get; set; }

    /// <summary>
    /// When true, MotivoIndisponivel may carry the reason shown to the user.
    /// </summary>
    public bool Indisponivel { get; set; }
    public string? MotivoIndisponivel { get; set; }
}
