/*
 * Edits a product's promotion: an on/off switch, a percentage or fixed-value type, the sizes the
 * current group allows, and one row per weekday that holds a day-level discount and per-size
 * values. Dias starts empty, so whatever code builds the model must add the weekday rows itself.
 * The nested classes only hold values and apply no discount.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels
{
    public class ProdutoPromocaoViewModel
    {
        public int IdProduto { get; set; }
        public int? IdPromocao { get; set; }

        // Ativa a promoção deste produto (1/0)
        public bool Ativo { get; set; }

        public TipoPromocaoVM Tipo { get; set; } = TipoPromocaoVM.Percentual;

        // Lista de tamanhos permitidos pelo grupo atual (controla exibição do ValorFixoDesconto)
        public List<TamanhoInfoVM> TamanhosPermitidos { get; set; } = new();

        // 7 linhas fixas: 0=Dom, 1=Seg, ..., 6=Sáb
        public List<DiaPromocaoVM> Dias { get; set; } = new();

        public class TamanhoInfoVM
        {
            public int IdTamanho { get; set; }
            /// <summary>
            /// Nome and NomeTamanho are marked ValidateNever, so a post that leaves out these
            /// display names does not fail model validation.
            /// </summary>
            [Microsoft.AspNetCore.Mvc.ModelBinding.Validation.ValidateNever]
            public string? Nome { get; set; }
        }

        public class TamanhoPercentualVM
        {
            public int? Id { get; set; }
            public int IdTamanho { get; set; }
            [Microsoft.AspNetCore.Mvc.ModelBinding.Validation.ValidateNever]
            public string? NomeTamanho { get; set; }
            /// <summary>
            /// Both kinds of discount are nullable at size and day level, so a value that was never
            /// entered stays null rather than 0.
            /// </summary>
            public decimal? PercentualDesconto { get; set; }
            public decimal? ValorFixoDesconto { get; set; }
        }

        public class DiaPromocaoVM
        {
            public int DiaSemana { get; set; } // 0..6

            public decimal? PercentualDescontoDia { get; set; }
            public decimal? ValorFixoDescontoDia { get; set; }

            public List<TamanhoPercentualVM> Tamanhos { get; set; } = new();
        }
    }
}
