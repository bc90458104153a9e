/*
 * Reads product divisions. Usage types come back as MVC SelectListItem entries for dropdowns.
 * Other methods list divisions, read a group's active links, check a division and type pairing,
 * and delete a group's links.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IDivisaoRepositorio
    {
        Task<List<SelectListItem>> ObterTiposUsoAsync();
        Task<List<Divisao>> BuscarTodosAsync(int idEmpresa);
        Task<List<Divisao>> ObterDivisoesPorTipoUsoAsync(int idTipoUso);
        Task<List<GrupoDivisao>> ObterVinculosAtivosDoGrupoAsync(int idGrupo);
        /// <summary>
        /// Answers whether the given division is tied to the given usage type.
        /// </summary>
        Task<bool> ExistsPorTipoUsoAsync(int idDivisao, int idTipoUso);
        Task ExcluirGrupoDivisoesAsync(int idGrupo);
    }
}
