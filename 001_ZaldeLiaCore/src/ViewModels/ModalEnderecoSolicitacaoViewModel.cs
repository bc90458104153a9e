/*
 * Modal data for one address request with its map link.
 */
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Core.ViewModels
{
    public class ModalEnderecoSolicitacaoViewModel
    {
        public EnderecoSolicitacao Solicitacao { get; set; }
        public string GoogleMapsUrl { get; set; }
    }
}
