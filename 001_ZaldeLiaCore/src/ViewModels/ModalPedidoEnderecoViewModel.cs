/*
 * Carries the order-address modal's state across steps: service type and address mode, contact and
 * typed address fields, normalized coordinates and a delivery route summary, verification and
 * lookup-session data, and fee values shown to the customer. The class only holds values: Step
 * starts at 1 and nothing here advances it or computes a fee. ForcarTaxaPorCoordenadas is a
 * nullable bool, so it has three states: unset, forced on and forced off.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Core.ViewModels;

public class ModalPedidoEnderecoViewModel
{
    public int Step { get; set; } = 1;

    // Sobrescrita do cálculo de taxa quando os 2 pontos vierem (Lat/Lng)
    public bool? ForcarTaxaPorCoordenadas { get; set; }

    public TipoAtendimento? TipoAtendimento { get; set; }
    public ModoEndereco? ModoEndereco { get; set; }
    public EnderecoInputTipo? InputTipo { get; set; }

    // -------- Campos “Digitado” --------
    public string? Nome { get; set; }
    public string? Telefone { get; set; }
    public string? Mesa { get; set; }
    public string? CEP { get; set; }
    public string? Endereco { get; set; }
    public string? Numero { get; set; }
    public string? Complemento { get; set; }
    public string? Bairro { get; set; }
    public string? Cidade { get; set; }
    public string? Estado { get; set; }
    /// <summary>
    /// These coordinates are decimal, while LatNorm and LngNorm are strings and
    /// ModalMapaEnderecoViewModel uses double, so values passed between them need conversion.
    /// </summary>
    public decimal? Latitude { get; set; }
    public decimal? Longitude { get; set; }

    // -------- Normal --------
    public string? LatNorm { get; set; }
    public string? LngNorm { get; set; }
    public string? RotaEntregaJson { get; set; }
    public string? RotaEntregaProvider { get; set; }
    public double? RotaEntregaKm { get; set; }
    public double? RotaEntregaMin { get; set; }

    public bool IsVerified { get; set; }
    public string? Provider { get; set; }

    // Sessão Places / verificação
    public string? PlaceId { get; set; }
    public string? PlacesSession { get; set; }
    public string? EnderecoCanonico { get; set; }
    public string? NumeroCanonico { get; set; }
    public string? BairroCanonico { get; set; }
    public string? ValidatedKey { get; set; }
    public long? EnderecoCacheId { get; set; }

    // Taxas/promoções exibidas no modal
    public decimal? ValorTaxaEntrega { get; set; }
    public decimal? ValorMinimoEntregaGratis { get; set; }
}
