namespace ZaldeLia.Core.DTOs.Rastreio;

/// <summary>
/// Delivery fee result with the distance behind it.
/// </summary>
public class ResultadoTaxaEntregaDTO
{
    // Indica se retorno veio com sucesso ou não
    public bool Sucesso { get; set; }

    // Mensagem de erro ou aviso
    public string? MensagemErro { get; set; }

    // Valor final da taxa de entrega
    public decimal TaxaEntrega { get; set; }

    // Distância calculada em KM
    public double DistanciaKm { get; set; }

    // Duração estimada do trajeto
    public double DuracaoMin { get; set; }

    // Origem do resultado: "cache", "gratuita" ou "paga"
    public string Origem { get; set; } = "gratuita";

    // Nome do provider usado para calcular distância
    public string ProviderDistancia { get; set; } = "NONE";
}
