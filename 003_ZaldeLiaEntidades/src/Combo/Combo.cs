using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Combo
{
    /// <summary>
    /// Combo (promoção) configurável para estabelecimentos.
    /// Combina produtos de grupos diferentes com regras de preço e disponibilidade.
    /// </summary>
    public class Combo
    {
        public int Id { get; set; }

        public int IdEmpresa { get; set; }

        public string Descricao { get; set; }

        /// <summary>
        /// Used when TipoValor is PrecoFixo; null otherwise.
        /// </summary>
        public decimal? PrecoFixo { get; set; }

        /// <summary>
        /// One image per combo, linked back through ComboImagem.IdCombo.
        /// </summary>
        public ComboImagem Imagem { get;set; }

        ///<summary>
        /// Nome de exibição do combo (ex: "Pizza Família + Refri").
        /// </summary>
        public string Nome { get; set; } = string.Empty;

        /// <summary>
        /// Forma como o preço final do combo é calculado.
        /// Padrão: preço fixo.
        /// </summary>
        public TipoValorCombo TipoValor { get; set; } = TipoValorCombo.PrecoFixo;

        /// <summary>
        /// Indica se o combo está disponível para venda.
        /// </summary>
        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Componentes de escolha do combo (<see cref="ComboItem"/>).
        /// </summary>
        public ICollection<ComboItem> Itens { get; set; } = new List<ComboItem>();

        /// <summary>
        /// Horários e dias em que o combo pode ser vendido.
        /// </summary>
        public ICollection<ComboDisponibilidade> Disponibilidades { get; set; } = new List<ComboDisponibilidade>();
    }
}
