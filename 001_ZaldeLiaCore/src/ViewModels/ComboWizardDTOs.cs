using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Core.ViewModels
{
    /// <summary>
    /// Flat product option shown in the combo wizard; PrecoLabel carries the display text
    /// separately from the numeric Preco.
    /// </summary>
    public class ComboWizardProdutoDTO
    {
        public int IdProduto { get; set; }
        public string Nome { get; set; } = "";
        public string Descricao { get; set; } = "";
        public decimal Preco { get; set; }
        public string PrecoLabel { get; set; } = "";
    }

    /// <summary>DTO do wizard: representa um passo <c>ComboTamanho</c>.</summary>
    public sealed class ComboPassoItemDto
    {
        /// <summary>ID do item de lista do passo (<c>ComboTamanho.Id</c>).</summary>
        public int Id { get; set; }
        /// <summary>Nome exibido no card.</summary>
        public string Nome { get; set; }
        /// <summary>Preço do passo.</summary>
        public decimal Preco { get; set; }
        /// <summary>Valor somado ao combo antes de promoção.</summary>
        public decimal PrecoBase { get; set; }
        /// <summary>IdGrupo associado ao passo, quando houver.</summary>
        public int? IdGrupo { get; set; }
    }
}
