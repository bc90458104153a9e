/*
 * Carries the address map modal's state: typed address fields, optional coordinates the user can
 * edit, and canonical fields and a provider from an automatic verification. HasCoords is true only
 * when both Latitude and Longitude are set; one of them alone gives false.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels;

public class ModalMapaEnderecoViewModel
{
    // --- campos editáveis (vão para tb_pedidos via Digitado) ---
    [Display(Name = "Latitude")]
    public double? Latitude { get; set; }
    [Display(Name = "Longitude")]
    public double? Longitude { get; set; }

    // --- verificação automática (preenchidos no GET) ---
    public bool IsVerified { get; set; }
    public string? Provider { get; set; }
    public string? EnderecoCanonico { get; set; }
    public string? NumeroCanonico   { get; set; }
    public string? BairroCanonico   { get; set; }

    // Digitado principal
    public string? CEP { get; set; }
    public string? Estado { get; set; }
    public string? Cidade { get; set; }
    public string? Endereco { get; set; }
    public string? Numero { get; set; }
    public string? Complemento { get; set; }
    public string? Bairro { get; set; }

    // Helpers UI
    public bool HasCoords => Latitude.HasValue && Longitude.HasValue;
    /// <summary>
    /// StartLat, StartLng and StartZoom are fixed defaults for the initial map view and are never
    /// derived from Latitude or Longitude.
    /// </summary>
    public double StartLat { get; set; } = -3.7167; // Fortaleza
    public double StartLng { get; set; } = -38.5426;
    public int StartZoom { get; set; } = 14;
}
