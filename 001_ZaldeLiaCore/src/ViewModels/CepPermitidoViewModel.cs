/*
 * Backs a form that adds one permitted postal code with its delivery fee and free-delivery
 * threshold, and lists the codes already registered for the company.
 */
using ZaldeLia.Core.DTOs;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels
{
    public class CepPermitidoViewModel
    {
        [Required]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Equal minimum and maximum lengths require exactly 8 characters, so "01310100" passes and
        /// "1310100" fails. Null passes, because only Required rejects null.
        /// </summary>
        [Display(Name = "Novo CEP")]
        [StringLength(8, MinimumLength = 8, ErrorMessage = "CEP deve conter exatamente 8 dígitos.")]
        public string? NovoCep { get; set; }

        [Display(Name = "Taxa de Entrega")]
        [Range(0, 999.99, ErrorMessage = "Valor inválido")]
        public decimal? ValorTaxaEntrega { get; set; }

        [Display(Name = "Entrega Grátis a partir de")]
        [Range(0, 9999.99, ErrorMessage = "Valor inválido")]
        public decimal? ValorMinimoEntregaGratis { get; set; }

        public List<CepEmpresaDTO> CepsPermitidos { get; set; } = new();
    }
}
