/*
 * Holds the result of resolving an address: status, provider, the address parts as given and in
 * canonical form, coordinates and keys.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI.Endereco
{
    public class EnderecoResolucaoResultDTO
    {
        public bool Sucesso { get; set; }
        /// <summary>
        /// Alias of Sucesso over the same storage, so setting either name changes both; Message
        /// does the same for Mensagem.
        /// </summary>
        public bool Success
        {
            get => Sucesso;
            set => Sucesso = value;
        }

        public bool IsVerified { get; set; }
        public string Mensagem { get; set; }
        public string Message
        {
            get => Mensagem;
            set => Mensagem = value;
        }
        /// <summary>
        /// Starts as ERROR, so a result whose status is never set reads as a failure.
        /// </summary>
        public string Status { get; set; } = "ERROR";

        public string Provider { get; set; }
        public string Source { get; set; }  

        public string PlaceId { get; set; }
        public string SessionToken { get; set; }

        public string Endereco { get; set; }
        public string Numero { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public string Cep { get; set; }

        public string EnderecoCanonico { get; set; }
        public string NumeroCanonico { get; set; }
        public string BairroCanonico { get; set; }
        /// <summary>
        /// Nullable, so an address without coordinates keeps null rather than 0,0.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }


        public string ValidatedKey { get; set; }
        public string AddressKey { get; set; }
        public long? EnderecoCacheId { get; set; }     
        public string ModoResolucao { get; set; }
    }
}
