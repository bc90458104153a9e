using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Combo
{
    /// <summary>
    /// Regra de quais produtos de um <see cref="ComboItem"/> podem ser escolhidos:
    /// TODOS os produtos de um grupo de produto OU uma escolha manual dentro do grupo.
    /// </summary>
    public class ComboItemGrupo
    {
        /// <summary>
        /// One product group within a ComboItem.
        /// </summary>
        public int Id { get; set; }

        public int IdComboItem { get; set; }

        public ComboItem ComboItem { get; set; }

        public int IdGrupoProduto { get; set; }

        /// <summary>
        /// <c>true</c> — aceita QUALQUER produto do grupo (automático).
        /// <c>false</c> — use a lista manual <see cref="ProdutosPermitidos"/>.
        /// </summary>
        public bool UsarTodosProdutosDoGrupo { get; set; } = true;

        /// <summary>
        /// Normal charges the product price, Gratuito charges nothing, PrecoFixo charges
        /// PrecoFixoGrupo.
        /// </summary>
        public TipoPrecoCombo TipoPrecoGrupo {  get; set; }
        public decimal? PrecoFixoGrupo { get; set; }

        public ICollection<ComboItemGrupoProduto> ProdutosPermitidos { get; set; }
            = new List<ComboItemGrupoProduto>();
    }
}
