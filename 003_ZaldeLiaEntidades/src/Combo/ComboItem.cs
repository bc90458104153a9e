using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Combo
{
    /// <summary>
    /// Componente de escolha do combo (ex: "Lanche", "Bebida"), com os grupos
    /// de produtos permitidos em <see cref="Grupos"/>.
    /// </summary>
    public class ComboItem
    {
        /// <summary>
        /// One choice slot in a combo; Ordem sets its position among the combo's items.
        /// </summary>
        public int Id { get; set; }

        public int IdCombo { get; set; }

        public Combo Combo { get; set; }

        public int Ordem { get; set; }

        /// <summary>
        /// How many products the customer picks for this slot; defaults to one.
        /// </summary>
        public int Quantidade { get; set; } = 1;

        /// <summary>
        /// Define de onde os produtos deste item virão.
        /// </summary>
        public TipoSelecaoComboItem TipoSelecao { get; set; } = TipoSelecaoComboItem.QualquerProdutoDosGrupos;

        /// <summary>Produto fixo do item, quando houver.</summary>
        public int? IdProdutoFixo { get; set; }

        /// <summary>
        /// Grupos de produtos de onde o item pode ser escolhido.
        /// </summary>
        public ICollection<ComboItemGrupo> Grupos { get; set; } = new List<ComboItemGrupo>();
    }
}
