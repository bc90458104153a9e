/*
 * Declares the contract for Mesa records: upsert, read, list, deactivate and delete scoped by
 * Usuario, plus BuscarAtivasPorEmpresaAsync by empresa id. Deactivation and deletion are separate
 * operations.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface;

public interface IMesaNegocio
{
    Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(Mesa mesaEntrada, Usuario usuario);
    Task<(Mesa mesa, bool sucesso, string msg)> ObterMesaAsync(Usuario usuario, int idMesa);
    Task<(List<Mesa> lista, bool sucesso, string msg)> BuscarTodasAsync(Usuario usuario);
    Task<(bool sucesso, string msg)> DesativarMesaAsync(Usuario usuario, int idMesa);
    Task<(bool sucesso, string msg)> ExcluirMesaAsync(Usuario usuario, int idMesa);
    Task<List<Mesa>> BuscarAtivasPorEmpresaAsync(int idEmpresa);
}
