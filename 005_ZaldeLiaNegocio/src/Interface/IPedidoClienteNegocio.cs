/*
 * Customer-facing order queries scoped by company and store customer: a list of the customer's own
 * orders, and one order's modal view, which may be null.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Core.ViewModels.PedidoCliente;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPedidoClienteNegocio
    {
        Task<List<PedidoClienteListaViewModel>> ListarMeusPedidosAsync(int idEmpresa, int idClienteLoja);
        Task<ModalPedidoViewModel?> BuscarModalPedidoAsync(int idEmpresa, int idClienteLoja, int idPedido);
    }
}
