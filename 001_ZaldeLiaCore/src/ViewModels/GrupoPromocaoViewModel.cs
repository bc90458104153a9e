/*
 * Form for a group's weekday promotion. Each DiaPromocaoVM names a day from 0 to 6 with a
 * percentage or fixed discount and a list of per-size discounts in TamanhoPercentualVM.
 * TamanhosPermitidos and the size names are shown but skipped by validation. New forms start as
 * Percentual and inactive.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;

namespace ZaldeLia.Core.ViewModels
{
    public class GrupoPromocaoViewModel
    {
        [Range(1, int.MaxValue, ErrorMessage = "Grupo inválido.")]
        public int IdGrupo { get; set; }

        public int? IdPromocao { get; set; }

        public TipoPromocaoVM Tipo { get; set; } = TipoPromocaoVM.Percentual;

        public bool Ativo { get; set; } = false;

        /// <summary>
        /// ValidateNever keeps the posted list and its entries out of model validation.
        /// </summary>
        [ValidateNever]
        public List<TamanhoInfoVM> TamanhosPermitidos { get; set; } = new();


        public List<DiaPromocaoVM> Dias { get; set; } = new();

        public class TamanhoInfoVM
        {
            public int IdTamanho { get; set; }

            [ValidateNever]
            public string Nome { get; set; } = "";
        }


        public class DiaPromocaoVM
        {
            public int? Id { get; set; }

            /// <summary>
            /// Days run 0 to 6 here; any other value fails with the Portuguese message.
            /// </summary>
            [Range(0, 6, ErrorMessage = "Dia da semana inválido.")]
            public int DiaSemana { get; set; }

            /// <summary>
            /// Null passes Range, so a day may carry only a fixed amount; the fixed amount itself
            /// has no range attribute.
            /// </summary>
            [Range(0, 100, ErrorMessage = "Informe um desconto entre 0 e 100%.")]
            public decimal? PercentualDescontoDia { get; set; }

            public decimal? ValorFixoDescontoDia { get; set; }

            public List<TamanhoPercentualVM> Tamanhos { get; set; } = new();
        }

        public class TamanhoPercentualVM
        {
            public int? Id { get; set; }


            /// <summary>
            /// Rejects 0, so a size row posted without a chosen size fails validation.
            /// </summary>
            [Range(1, int.MaxValue, ErrorMessage = "Tamanho inválido.")]
            public int IdTamanho { get; set; }
            [ValidateNever]
            public string NomeTamanho { get; set; }

            [Range(0, 100, ErrorMessage = "Informe um desconto entre 0 e 100%.")]
            public decimal? PercentualDesconto { get; set; }

            public decimal? ValorFixoDesconto { get; set; }
        }
    }
}
