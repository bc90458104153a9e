/*
 * Single-call contract that computes a product's promotional price from its base price, an
 * optional size and the current local time.
 */
using ZaldeLia.Entidades.Produto;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPromocaoPrecoNegocio
    {
        Task<PrecoPromoResultado> CalcularAsync(
            Produto produto,
            int? idTamanho,
            decimal precoBase,
            DateTime agoraLocal,
            CancellationToken ct);
    }
}
