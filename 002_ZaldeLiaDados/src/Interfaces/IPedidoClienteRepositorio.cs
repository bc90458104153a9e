/*
 * Reads the orders of one store customer within one company: a list, and the details of one order
 * that may come back null.
 */
using ZaldeLia.Core.ViewModels.PedidoCliente;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IPedidoClienteRepositorio
    {
        Task<List<PedidoClienteListaViewModel>> ListarMeusPedidosAsync(int idEmpresa, int idClienteLoja);
        Task<Pedido?> BuscarDetalhesPedidoClienteAsync(int idEmpresa, int idClienteLoja, int idPedido);
    }
}
