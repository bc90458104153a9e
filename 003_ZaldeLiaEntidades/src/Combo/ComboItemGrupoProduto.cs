using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Combo
{
    /// <summary>
    /// Produto específico permitido quando a escolha é manual.
    /// </summary>
    public class ComboItemGrupoProduto
    {
        /// <summary>
        /// Only read when UsarTodosProdutosDoGrupo is false.
        /// </summary>
        public int Id { get; set; }

        public int IdComboItemGrupo { get; set; }

        public ComboItemGrupo ComboItemGrupo { get; set; }

        /// <summary>
        /// Should belong to IdGrupoProduto of the parent group for the choice to make sense.
        /// </summary>
        public int IdProduto { get; set; }
    }
}
