/*
 * Lists the active delivery fee rules of one company by its id.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interface
{
    public interface ITaxaEntregaRepositorio
    {
        Task<List<TaxaEntregaRegra>> ListarAtivasPorEmpresaAsync(int idEmpresa);
    }
}
