/*
 * Binds the delivery fee modal, which has two tabs. One sets a distance band with its fee and an
 * optional free-delivery threshold. The other sets a region by CEP, city, district or street, and
 * a CEP that is given must be exactly 8 characters long.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels;

public class ModalTaxaEntregaViewModel
{
    public int Id { get; set; }

    [Required]
    public int IdEmpresa { get; set; }

    // Aba por Km
    [Display(Name = "De (km)")]
    [Range(0, 9999.99, ErrorMessage = "Distância mínima inválida.")]
    public decimal? DistanciaMinKm { get; set; }

    /// <summary>
    /// Range checks only non-null values, so an empty band field passes here; DistanciaMinKm allows
    /// 0, while DistanciaMaxKm and ValorTaxaFixa need at least 0.01.
    /// </summary>
    [Display(Name = "Até (km)")]
    [Range(0.01, 9999.99, ErrorMessage = "Distância máxima inválida.")]
    public decimal? DistanciaMaxKm { get; set; }

    [Display(Name = "Valor da faixa (R$)")]
    [Range(0.01, 9999.99, ErrorMessage = "Informe um valor válido (> 0).")]
    public decimal? ValorTaxaFixa { get; set; }

    [Display(Name = "Compra mínima p/ frete grátis (opcional)")]
    [Range(0, 999999.99, ErrorMessage = "Valor inválido")]
    public decimal? ValorMinimoEntregaGratis { get; set; }

    // Controle de aba ativa (persistimos na ViewModel para re-render)
    [Required]
    public string AbaAtiva { get; set; } = "PorKm"; // "PorKm" | "PorRegiao"

    // Aba por Região/CEP
    [Display(Name = "CEP")]
    [StringLength(8, MinimumLength = 8, ErrorMessage = "CEP deve conter 8 dígitos")]
    public string? Cep { get; set; }

    [Display(Name = "Cidade")]
    public string? Cidade { get; set; }

    [Display(Name = "Bairro")]
    public string? Bairro { get; set; }

    [Display(Name = "Rua")]
    public string? Rua { get; set; }
}
