using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o modal de GrupoExtra
/// - Contém os dados do grupo de extra
/// - Lista de grupos para select com checkbox (apenas da empresa logada)
/// - Lista de tamanhos com checkbox (apenas da empresa logada)
/// </summary>
public class ModalGrupoExtraViewModel
{
    /// <summary>
    /// Entidade GrupoExtra (nova ou para edição)
    /// </summary>
    public ZaldeLia.Entidades.Produto.GrupoExtra GrupoExtra { get; set; } = new();

    /// <summary>
    /// Lista de grupos para o select
    /// </summary>
    public IEnumerable<SelectListItem> ListaGrupos { get; set; } = Enumerable.Empty<SelectListItem>();

    /// <summary>
    /// Lista de tamanhos com checkbox (tamanho + permitido)
    /// </summary>
    public List<TamanhoCheckItemViewModel> ListaTamanhos { get; set; } = new();

    /// <summary>
    /// Lista de grupos de produtos com checkbox
    /// </summary>
    public List<GrupoCheckItemViewModel> ListaGruposPermitidos { get; set; } = new();

    /// <summary>
    /// Lista de produtos da categoria "Extra" com checkbox e quantidades por produto
    /// </summary>
    public List<GrupoExtraProdutoItemViewModel> ListaProdutosPermitidos { get; set; } = new();

    /// <summary>
    /// Lista de grupos de produtos para select (preço fixo de grupo)
    /// </summary>
    public IEnumerable<SelectListItem> ListaGruposProdutosPermitidos { get; set; } = Enumerable.Empty<SelectListItem>();
}

/// <summary>
/// ViewModel para tamanho com info de permissão (checkbox)
/// </summary>
public class TamanhoCheckItemViewModel
{
    /// <summary>
    /// Dados do tamanho
    /// </summary>
    public Tamanho Tamanho { get; set; } = null!;

    /// <summary>
    /// Indica se este tamanho está permitido para o grupo
    /// </summary>
    public bool Permitido { get; set; }
}

public class GrupoCheckItemViewModel
{
    /// <summary>
    /// Left null! by default; whoever builds the entry must set Grupo before the view reads it.
    /// </summary>
    public Grupo Grupo { get; set; } = null!;
    public bool Permitido { get; set; }
}

public class GrupoExtraProdutoItemViewModel
{
    public int IdProduto { get; set; }
    public string NomeProduto { get; set; } = string.Empty;
    public int IdGrupo { get; set; }
    public string NomeGrupo { get; set; } = string.Empty;
    public bool Permitido { get; set; }
    /// <summary>
    /// Per-product count limits; null means no product-specific limit.
    /// </summary>
    public int? QuantidadeMaxima { get; set; }
    public int? QuantidadeMinima { get; set; }
    /// <summary>
    /// Marks products that have settings of their own, apart from the group defaults.
    /// </summary>
    public bool PossuiConfiguracaoEspecifica { get; set; }
}
