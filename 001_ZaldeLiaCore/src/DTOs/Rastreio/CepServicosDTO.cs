using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs.Rastreio
{
    /// <summary>
    /// BrasilAPI reply to GET /api/cep/v2/{cep}.
    /// </summary>
    public class BrasilApiCepDTO
    {
        [JsonPropertyName("cep")] public string Cep { get; set; } = "";
        [JsonPropertyName("state")] public string State { get; set; } = "";
        [JsonPropertyName("city")] public string City { get; set; } = "";
        [JsonPropertyName("neighborhood")] public string? Neighborhood { get; set; }
        [JsonPropertyName("city_ibge")] public string? CityIbgeCode { get; set; }
    }

    /// <summary>
    /// ViaCEP reply to GET /ws/{cep}/json/; an unknown code comes back as {"erro": true}.
    /// </summary>
    public class ViaCepDTO
    {
        [JsonPropertyName("cep")] public string Cep { get; set; } = "";
        [JsonPropertyName("uf")] public string Uf { get; set; } = "";
        [JsonPropertyName("localidade")] public string Localidade { get; set; } = "";
        [JsonPropertyName("bairro")] public string? Bairro { get; set; }
        [JsonPropertyName("ibge")] public string? Ibge { get; set; }
        [JsonPropertyName("erro")] public bool? Erro { get; set; }
    }
}
