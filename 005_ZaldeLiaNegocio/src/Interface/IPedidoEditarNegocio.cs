/*
 * Contract for editing parts of an existing order for a user: client data, delivery address and
 * payment. The address and payment saves also return the order total and fee.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.ViewModels.EditarPedidoVM;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPedidoEditarNegocio
    {
        Task<(bool ok, string error)> SalvarClienteAsync(Usuario usuario, EditarPedidoClienteViewModel vm);
        Task<(bool ok, string error, decimal total, decimal taxa)> SalvarEnderecoAsync(Usuario usuario, EditarPedidoEnderecoViewModel vm, CancellationToken ct);
        Task<(bool ok, string error, decimal total, decimal taxa)> SalvarPagamentoAsync(Usuario usuario, EditarPedidoPagamentoViewModel vm, CancellationToken ct);
    }
}
