/*
 * One order line as shown in the order details. It holds group and size names, combo ids and their
 * order positions, quantity, unit and total values and notes. It also holds the line's flavours,
 * general extras and extras grouped by a string key per flavour.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class DetalhePedidoItemViewModel
    {
        public string NomeGrupo { get; set; }
        public string NomeTamanho { get; set; }

        public bool EhCombo { get; set; }
        public int? IdCombo { get; set; }
        public int? ComboOrdem { get; set; }
        public int? IdComboItem { get; set; }
        public int? ComboItemOrdem { get; set; }

        public int Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorTotal { get; set; }
        public string Observacoes { get; set; }

        public List<ItemPedidoResumoViewModel> Sabores { get; set; }
            = new();

        public List<ItemPedidoResumoViewModel> ExtrasGerais { get; set; }
            = new();

        /// <summary>
        /// The dictionary starts with no keys, and each list starts empty, so a line without extras
        /// needs no null checks.
        /// </summary>
        public Dictionary<string, List<ItemPedidoResumoViewModel>> ExtrasPorSabor { get; set; }
            = new();
    }

}
