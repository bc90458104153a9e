/*
 * Describes one product group for the ordering menu. It holds the group's own flags, its products
 * either flat or split into sub-groups, its division options, its extra categories with their
 * items, and its sizes. Each size nests its own products, sub-groups and divisions, so a size's
 * content has the same shape as the group's. Products, divisions and sub-groups reuse the same
 * small types at every level. Every list property starts empty rather than null.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class DetalheGrupoProdutoViewModel
    {
        public int IdGrupo { get; set; }
        public string NomeGrupo { get; set; }
        public int MaximoSabores { get; set; }
        public bool PermiteImagemProduto { get; set; }
        public bool DivisaoMedia { get; set; }
        /// <summary>
        /// Starts true, so quantity stays enabled unless it is explicitly set to false.
        /// </summary>
        public bool PermiteQuantidadePedido { get; set; } = true;

        public List<ProdutoCardapioViewModel> Produtos { get; set; }
            = new();

        /// <summary>
        /// A sub-group bucket carries only its products and the divisions it allows, not its own
        /// extras or sizes.
        /// </summary>
        public List<GrupoProdutosCardapioViewModel> ProdutosPorGrupo { get; set; }
            = new();

        public List<DivisaoCardapioViewModel> Divisoes { get; set; }
            = new();

        public List<ExtraCategoriaViewModel> Extras { get; set; }
            = new();

        public List<TamanhoCardapioViewModel> Tamanhos { get; set; }
            = new();
    }

    /// <summary>
    /// A sub-group bucket used both directly under the group and inside each size.
    /// </summary>
    public class GrupoProdutosCardapioViewModel
    {
        public int IdGrupo { get; set; }
        public string NomeGrupo { get; set; } = "";
        public List<ProdutoCardapioViewModel> Produtos { get; set; }
            = new();
        public List<DivisaoCardapioViewModel> DivisoesPermitidas { get; set; }
            = new();
    }

    /// <summary>
    /// Selecionado marks the size shown as chosen; its Produtos, ProdutosPorGrupo and Divisoes
    /// repeat the group-level layout for this size only.
    /// </summary>
    public class TamanhoCardapioViewModel
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int Ordem { get; set; }
        public bool Selecionado { get; set; }

        public List<ProdutoCardapioViewModel> Produtos { get; set; }
            = new();

        public List<GrupoProdutosCardapioViewModel> ProdutosPorGrupo { get; set; }
            = new();

        public List<DivisaoCardapioViewModel> Divisoes { get; set; }
            = new();
    }
    /// <summary>
    /// Several price fields coexist. Preco is what the customer sees, PrecoOriginal is the price
    /// without promotion, and PrecoNormal applies to promotions of the product-price kind.
    /// HasPromocao, PercentualDesconto and the fixed-value pair say which promotion produced Preco.
    /// </summary>
    public class ProdutoCardapioViewModel
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }

        /// <summary>
        /// Valor a ser exibido ao cliente
        /// </summary>
        public decimal Preco { get; set; }

        /// <summary>
        /// Preço normal quando a promoção é do tipo "Preço do produto"
        /// </summary>
        public decimal PrecoNormal { get; set; }

        /// <summary>
        /// Indica que o item é grátis no combo.
        /// </summary>
        public bool GratisNoCombo { get; set; }

        public string ImagemUrl { get; set; }
        public int? IdTamanho { get; set; }
        public decimal PrecoOriginal { get; set; } // preço sem promoção
        public decimal PercentualDesconto { get; set; }
        public bool HasPromocao { get; set; }

        /// <summary>
        /// When this is true, ValorFixoPromocao carries the fixed amount; it is nullable, so a
        /// false flag can leave it empty.
        /// </summary>
        public bool IsPromocaoValorFixo { get; set; }
        public decimal? ValorFixoPromocao { get; set; }
    }




    /// <summary>
    /// MaxSabores limits how many flavours this division takes; TipoUso is a plain int code.
    /// </summary>
    public class DivisaoCardapioViewModel
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int MaxSabores { get; set; }
        public bool Selecionado { get; set; }
        public int TipoUso { get; set; }
    }

    /// <summary>
    /// QuantidadeMin and QuantidadeMax bound how many of the category's items may be chosen;
    /// PermiteUsoSabor marks whether the category can attach to a flavour.
    /// </summary>
    public class ExtraCategoriaViewModel
    {
        public int Id { get; set; }
        public string NomeBotao { get; set; }
        public int QuantidadeMin { get; set; }
        public int QuantidadeMax { get; set; }
        public bool PermiteUsoSabor { get; set; }

        public List<ExtraItemViewModel> Itens { get; set; }
            = new();
    }

    public class ExtraItemViewModel
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public decimal Preco { get; set; }
    }

}
