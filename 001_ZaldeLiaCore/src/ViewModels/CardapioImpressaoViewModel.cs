/*
 * Shapes a menu for printing: the company name and optional logo, then groups that each have an
 * Ordem value, optional image, size columns and products. Each product also has an Ordem value.
 * All strings start empty and all lists start empty.
 */
namespace ZaldeLia.Core.ViewModels
{
    public class CardapioImpressaoViewModel
    {
        public int IdEmpresa { get; set; }
        public string NomeFantasia { get; set; } = string.Empty;
        public string? LogoUrl { get; set; }

        public List<CardapioGrupoImpressaoVM> Grupos { get; set; } =
            new();
    }

    public class CardapioGrupoImpressaoVM
    {
        public int Id { get; set; }
        public string Nome { get; set; } = string.Empty;
        public int Ordem { get; set; }

        public string? ImagemUrl { get; set; }

        public List<CardapioTamanhoImpressaoVM> Tamanhos { get; set; } = new();
        public List<CardapioProdutoImpressaoVM> Produtos { get; set; } = new();
    }

    public class CardapioTamanhoImpressaoVM
    {
        public int IdTamanho { get; set; }
        public string Nome { get; set; } = string.Empty;
        public int Ordem { get; set; }
    }

    public class CardapioProdutoImpressaoVM
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public int Ordem { get; set; }
        public string? Descricao { get; set; }
        /// <summary>
        /// Each product has exactly three price fields instead of prices keyed by IdTamanho.
        /// Because they are non-nullable decimals, an unset price stays 0.
        /// </summary>
        public decimal ValorPequena { get; set; }
        public decimal ValorMedia { get; set; }
        public decimal ValorGrande { get; set; }
    }
}
