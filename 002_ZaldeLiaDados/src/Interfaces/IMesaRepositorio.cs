/*
 * Declares storage for tables. It covers save, lookups, listing by Usuario, a check that a table
 * number is unique in a company, deactivation separate from deletion, and a list of active tables.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IMesaRepositorio
    {
        Task<Mesa> SalvarMesaAsync(Mesa mesa);
        Task<Mesa> BuscarPorIdAsync(int id);
        Task<Mesa> ConsultarMesaAsync(Usuario usuario, int idMesa);
        Task<List<Mesa>> BuscarTodasPorEmpresaAsync(Usuario usuario);
        /// <summary>
        /// idIgnorar defaults to 0 and leaves that table out of the number check.
        /// </summary>
        Task<bool> ExisteNumeroMesaAsync(int idEmpresa, int numero, int idIgnorar = 0);
        Task DesativarMesaAsync(int idMesa);
        Task ExcluirMesaAsync(int idMesa);
        Task<List<Mesa>> BuscarAtivasPorEmpresaAsync(int idEmpresa);
    }
}
