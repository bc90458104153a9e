/*
 * Mutable result of an address lookup: success flag and message, address parts, verification flag,
 * optional cache id, provider, resolution mode and optional coordinates. Every string property
 * starts as an empty string.
 */
namespace ZaldeLia.Negocio.Interface
{
    public class ResultadoEnderecoEmpresa
    {
        public bool Sucesso { get; set; }

        public string Mensagem { get; set; } = "";

        public string Endereco { get; set; } = "";
        public string Numero { get; set; } = "";
        public string Bairro { get; set; } = "";
        public string Cidade { get; set; } = "";
        public string Uf { get; set; } = "";
        public string Cep { get; set; } = "";

        public bool IsVerified { get; set; }
        public long? EnderecoCacheId { get; set; }

        public string Provider { get; set; } = "";
        /// <summary>
        /// Provedor is an alias of Provider, so reading or writing either one uses the same stored
        /// value.
        /// </summary>
        public string Provedor { get => this.Provider; set => this.Provider = value; }

        public string ModoResolucao { get; set; } = "";

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
