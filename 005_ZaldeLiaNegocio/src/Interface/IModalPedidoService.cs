/*
 * Builds a nullable ModalPedidoViewModel for a usuario and an int id.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface;

public interface IModalPedidoService
{
    Task<ModalPedidoViewModel?> MontarAsync(Usuario usuario, int id);
}
