using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// ViewModel para montagem do menu contínuo (tela de detalhe).
    /// </summary>
    public class ProdutoDetalheContinuoIndexViewModel
    {
        /// <summary>
        /// Todos os grupos do cardápio já prontos para o lateral/chips.
        /// </summary>
        public List<ProdutoDetalheContinuoGrupoViewModel> Grupos { get; set; } = new();

        /// <summary>
        /// Id do grupo que deve começar em foco (rolar até ele ao carregar).
        /// </summary>
        public int? GrupoFocoId { get; set; }

        /// <summary>
        /// Se false, a UI deve ocultar qualquer foto de produto.
        /// </summary>
        public bool PermiteImagemProduto { get; set; }
    }

    /// <summary>
    /// Grupo já no formato para a tela (inclui lista de produtos e meta flags).
    /// </summary>
    public class ProdutoDetalheContinuoGrupoViewModel
    {
        public int IdGrupo { get; set; }
        public string NomeGrupo { get; set; } = "";
        public string? ImagemUrl { get; set; }
        public bool HasTamanho { get; set; }

        public List<ProdutoDetalheContinuoProdutoViewModel> Produtos { get; set; } = new();
    }

    /// <summary>
    /// Produto resumido para exibição no menu contínuo (com metadados de promoção e tamanhos).
    /// </summary>
    public class ProdutoDetalheContinuoProdutoViewModel
    {
        public int IdProduto { get; set; }
        public string NomeProduto { get; set; } = "";

        /// <summary>Preço exibido ao cliente (após desconto, se houver).</summary>
        public decimal Preco { get; set; }

        /// <summary>Descrição exibida na tela.</summary>
        public string? Descricao { get; set; }

        /// <summary>Foto do produto.</summary>
        public string? ImagemUrl { get; set; }

        // ---------------- PROMOÇÃO (metadado) ----------------
        /// <summary>Preço cheio aplicável a este produto (sem desconto).</summary>
        public decimal PrecoOriginal { get; set; }

        /// <summary>Percentual de desconto aplicado (0..100). 0 quando não há promoção percentual.</summary>
        public decimal PercentualDesconto { get; set; }

        /// <summary>Indica promoção ativa para o produto (percentual ou valor fixo).</summary>
        public bool HasPromocao { get; set; }

        /// <summary>TRUE quando o desconto é em valor fixo (não percentual).</summary>
        public bool IsPromocaoValorFixo { get; set; }

        /// <summary>Valor monetário do desconto fixo (apenas se IsPromocaoValorFixo == TRUE).</summary>
        public decimal? ValorFixoPromocao { get; set; }

        // ---------------- TAMANHOS ----------------
        /// <summary>Opções de tamanho para este produto neste grupo.</summary>
        public List<TamanhoOpcaoVm> Tamanhos { get; set; } = new();
    }

    /// <summary>
    /// Opção de tamanho já normalizada (nome, preço customizado e se é o default do grupo).
    /// </summary>
    public class TamanhoOpcaoVm
    {
        public int IdTamanho { get; set; }

        /// <summary>Nome exibido do tamanho.</summary>
        public string NomeTamanho { get; set; } = "";

        /// <summary>Preço deste tamanho para o produto no grupo.</summary>
        public decimal Preco { get; set; }

        /// <summary>Indica se é o tamanho DEFAULT do grupo.</summary>
        public bool IsDefault { get; set; }
    }
}
