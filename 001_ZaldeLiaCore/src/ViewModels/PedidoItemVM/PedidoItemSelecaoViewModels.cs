/*
 * Small option and rule models used when choosing an item: value/text options, divisions with a
 * quantity, per-group division limits, and grouping rules with a global cap. Also extra-group
 * buttons, extra options, and recalculated item and order totals.
 */
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Core.ViewModels.PedidoItemVM
{
    public class OptionVm
    {
        public int Value { get; set; }
        public string Text { get; set; } = "";
        public bool PermiteObs { get; set; }
    }

    public class DivisaoOptionVm
    {
        public int Value { get; set; }
        public string Text { get; set; } = "";
        /// <summary>
        /// Defaults to 1 when not set.
        /// </summary>
        public int Qtde { get; set; } = 1;
    }

    public class GrupoRegraDivisaoVm
    {
        public int IdGrupo { get; set; }
        public string Nome { get; set; } = "";
        public int MaxQtde { get; set; } = 1;
    }

    public class AgrupamentoRegrasVm
    {
        public bool EhAgrupamento { get; set; }
        public string Titulo { get; set; } = "";

        // ✅ agrupamento: total fixo
        public int MaxQtdeGlobal { get; set; } = 1;

        // ✅ regras por grupo (opcional)
        public List<GrupoRegraDivisaoVm> Grupos { get; set; } = new();
    }

    public class GrupoExtraBotaoVm
    {
        public int IdGrupoExtra { get; set; }
        public string NomeGrupoExtra { get; set; } = "";
        public bool PermiteUsoSabor { get; set; }
        /// <summary>
        /// Nullable, unlike MaxQtde and MaxQtdeGlobal, which default to 1, so a group can carry no
        /// set maximum.
        /// </summary>
        public int? QuantidadeMaxima { get; set; }
    }

    public class ExtraOptionVm
    {
        public int IdExtra { get; set; }
        public string Nome { get; set; } = "";
        public string? Descricao { get; set; }
        public decimal Valor { get; set; }
        public bool UsoPadrao { get; set; }
    }

    public class RecalcPedidoTotaisResultVm
    {
        public decimal ItensTotal { get; set; }
        public decimal TotalPedido { get; set; }
    }
}
