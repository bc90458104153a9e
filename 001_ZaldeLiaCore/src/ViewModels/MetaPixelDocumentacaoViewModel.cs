/*
 * Meta Pixel settings for a documentation view, with site URLs derived from Slug.
 */
namespace ZaldeLia.Core.ViewModels;

public class MetaPixelDocumentacaoViewModel
{
    public string? NomeEmpresa { get; set; }
    public string? Slug { get; set; }
    public string? MetaPixelNome { get; set; }
    public string? MetaPixelId { get; set; }
    public bool MetaPixelAtivo { get; set; }
    public bool MetaPixelProducao { get; set; }

    public string UrlHomologacao => $"https://hml.zaldelia.example/{Slug}";
    public string UrlProducao => $"https://zaldelia.example/{Slug}";
    /// <summary>
    /// Recomputed on every read; a null Slug ends the URL in a bare slash.
    /// </summary>
    public string UrlAtual => MetaPixelProducao ? UrlProducao : UrlHomologacao;
}
