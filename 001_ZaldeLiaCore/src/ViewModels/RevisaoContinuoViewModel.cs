using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Item da sessão de montagem no modo contínuo.
    /// Usa o campo "Preco" como PREÇO UNITÁRIO (pra bater com a view).
    /// </summary>
    public class ContinuoItemSessionVm
    {
        /// <summary>
        /// Key that quantity and size-change POSTs use to find this line in the session.
        /// </summary>
        public string ItemKey { get; set; } = "";
        public int IdGrupo { get; set; }
        public string NomeGrupo { get; set; } = "";

        public int IdProduto { get; set; }
        public string NomeProduto { get; set; } = "";
        public string? DescricaoProduto { get; set; }

        public int? IdTamanho { get; set; }
        public string? NomeTamanho { get; set; }

        // PREÇO UNITÁRIO
        public decimal PrecoUnit { get; set; }
        /// <summary>
        /// Alias of PrecoUnit; the view reads Preco, so both must stay in sync and mean unit price.
        /// </summary>
        public decimal Preco { get => PrecoUnit; set => PrecoUnit = value; }

        // total da linha
        public decimal Subtotal { get; set; }

        public int Quantidade { get; set; } = 1;

        public List<ContinuoExtraSelecionadoVm> Extras { get; set; } = new();

        // Dropdown de tamanho (opcional para linhas antigas)
        public List<SelectListItem> TamanhoOptions { get; set; } = new();
        /// <summary>
        /// Lines without size options, such as older ones, hide the size selector; a null list
        /// counts as none.
        /// </summary>
        public bool HasTamanho => (TamanhoOptions?.Count ?? 0) > 0;
    }

    /// <summary>Extra já selecionado na montagem (com preço unitário).</summary>
    public class ContinuoExtraSelecionadoVm
    {
        public int Id { get; set; }
        public string Nome { get; set; } = "";
        public decimal Preco { get; set; }
    }

    /// <summary>POST para gravar seleção do modal (itens + extras).</summary>
    public class ContinuoSelecaoPostVm
    {
        public List<ContinuoItemSessionVm> Itens { get; set; } = new();
    }

    /// <summary>POST de atualização de quantidade de UM ITEM.</summary>
    public class ContinuoQuantidadePostVm
    {
        public string ItemKey { get; set; } = "";
        /// <summary>
        /// No range here; a zero or negative value must be handled by the receiver.
        /// </summary>
        public int Quantidade { get; set; }
    }

    /// <summary>Troca de tamanho de um item (botão de tamanho na revisão).</summary>
    public class ContinuoTrocarTamanhoPostVm
    {
        public string ItemKey { get; set; } = "";
        public int IdTamanho { get; set; }
    }

    /// <summary>ViewModel da página de Revisão do Menu Contínuo.</summary>
    public class RevisaoContinuoViewModel
    {
        public string Slug { get; set; } = "";
        public List<ContinuoItemSessionVm> Itens { get; set; } = new();
        /// <summary>
        /// Stored separately from the lines, so it must be recomputed after each change.
        /// </summary>
        public decimal Total { get; set; }

        // Extras por grupo (para o botão "Remover extra" e o modal de edição)
        public Dictionary<int, List<ExtraCategoriaViewModel>> ExtrasPorGrupo { get; set; }
            = new Dictionary<int, List<ExtraCategoriaViewModel>>();

        // Se ContPermiteQuantidadePedido = 1 → true
        public bool PermiteQuantidadePedido { get; set; } = true;
    }
}
