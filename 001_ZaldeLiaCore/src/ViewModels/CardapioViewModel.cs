/*
 * Holds the data for a public menu page: the company, its Meta Pixel configuration and a list of
 * category summaries. The size class and the per-size price class both carry IdTamanho, which is
 * how a price refers to a size.
 */
using ZaldeLia.Core.DTOs;

namespace ZaldeLia.Core.ViewModels
{
    public class CardapioViewModel
    {
        public int IdEmpresa { get; set; }
        public string NomeFantasia { get; set; } = string.Empty;
        /// <summary>
        /// MetaPixel has no initializer, so it stays null unless set.
        /// </summary>
        public MetaPixelConfiguracaoDTO MetaPixel { get; set; }
        public List<CategoriaCardapioViewModel> Categorias { get; set; } = new();
    }

    public class CategoriaCardapioViewModel
    {
        public string Nome { get; set; } = string.Empty;
        public bool PermiteContinuo { get; set; }
        public string? ImagemUrl { get; set; }
        /// <summary>
        /// Flags whether the category has a promotion today, given alongside its name, image and
        /// PermiteContinuo setting.
        /// </summary>
        public bool HasPromocaoHoje { get; set; }
        public int Id { get; set; }
    }

    public class CardapioTamanhoVM
    {
        public int IdTamanho { get; set; }
        public string Nome { get; set; } = string.Empty;
        public string Sigla { get; set; } = string.Empty;
        public int Ordem { get; set; }
    }

    public class CardapioProdutoPrecoTamanhoVM
    {
        public int IdTamanho { get; set; }
        public decimal Valor { get; set; }
    }
}
