/*
 * Reads and writes store customers within one company: lookup by Google provider user id or by
 * customer id, plus add and update.
 */
using ZaldeLia.Entidades.Cliente;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IClienteLojaRepositorio
    {
        Task<ClienteLoja> BuscarPorGoogleAsync(int idEmpresa, string provedorUsuarioId);
        Task<ClienteLoja> BuscarPorIdAsync(int idClienteLoja, int idEmpresa);
        Task<ClienteLoja> AdicionarAsync(ClienteLoja cliente);
        Task AtualizarAsync(ClienteLoja cliente);
    }
}
