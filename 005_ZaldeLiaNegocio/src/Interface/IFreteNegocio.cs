/*
 * Computes a ResultadoTaxaEntregaDTO from an empresa id, an EnderecoPedidoDTO and a decimal
 * subtotal.
 */
using ZaldeLia.Core.DTOs.Rastreio;

namespace ZaldeLia.Negocio.Interface
{
    public interface IFreteNegocio
    {
        Task<ResultadoTaxaEntregaDTO> CalcularTaxaEntregaAsync(int idEmpresa, EnderecoPedidoDTO endereco, decimal subtotalPedido);
    }
}
