/*
 * Contract for an order's per-destination processing rows: create them from an order, rebuild them
 * by order and company ids, fetch the pending ones of a register, and move one row to in-progress,
 * processed or error, each reporting a bool.
 */
namespace ZaldeLia.Negocio.Interface
{
    using ZaldeLia.Entidades.Pedido;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPedidoProcessamentoDestinoNegocio
    {
        Task CriarDestinosDoPedidoAsync(Pedido pedido);
        Task RecriarDestinosDoPedidoAsync(int idPedido,int idEmpresa);
        Task<List<PedidoProcessamentoDestino>> BuscarPendentesPorCaixaAsync(int idEmpresa, int idEmpresaCaixa);

        Task<bool> MarcarEmProcessamentoAsync(int idPedidoProcessamentoDestino);
        Task<bool> MarcarProcessadoAsync(int idPedidoProcessamentoDestino);
        Task<bool> MarcarErroAsync(int idPedidoProcessamentoDestino, string mensagemErro);
    }
}
