using System.Text.Json.Serialization;

namespace ZaldeLia.Core.DTOs
{
    /// <summary>
    /// A group of the catalog import file.
    /// </summary>
    public class GrupoImportadoDTO
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; } = "";

        [JsonPropertyName("nome")]
        public string Nome { get; set; } = "";

        [JsonPropertyName("fraciona")]
        public string Fraciona { get; set; } = "";

        [JsonPropertyName("agrupamento")]
        public string? Agrupamento { get; set; }

        [JsonPropertyName("lista_complemento")]
        public string? Lista_Complemento { get; set; }
    }

    /// <summary>
    /// A product of the catalog import file; Codigo and Variacao are the two halves of "123_G".
    /// </summary>
    public class ProdutoImportadoDTO
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; } = "";

        [JsonPropertyName("variacao")]
        public string Variacao { get; set; } = "";

        [JsonPropertyName("grupo")]
        public string Grupo { get; set; } = "";

        [JsonPropertyName("nome")]
        public string Nome { get; set; } = "";

        [JsonPropertyName("observacoes")]
        public string? Observacoes { get; set; }

        [JsonPropertyName("valor_unitario")]
        public decimal ValorUnitario { get; set; }
    }

    /// <summary>
    /// Sections of the import file that no code reads field by field yet.
    /// </summary>
    public class TamanhoImportadoDTO
    {
    }

    public class ComplementoImportadoDTO
    {
    }

    public class FormaPagamentoImportadoDTO
    {
    }

    public class ExtraPlanoDTO
    {
    }
}
