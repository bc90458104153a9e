namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o modal de vínculo de slug a uma empresa
/// </summary>
public class ModalEmpresaSlugViewModel
{
    /// <summary>
    /// ID da empresa
    /// </summary>
    public int IdEmpresa { get; set; }

    /// <summary>
    /// Nome da empresa (para exibição)
    /// </summary>
    public string NomeEmpresa { get; set; } = "";

    /// <summary>
    /// ID do slug atual (null se nenhum)
    /// </summary>
    public int? IdSlug { get; set; }

    /// <summary>
    /// Nome do slug atual (vazio se nenhum)
    /// </summary>
    public string? Slug { get; set; }
}
