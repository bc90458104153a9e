/*
 * Stores group images: list, main image, lookup by id, save, delete by image id, and delete all of
 * a group's images.
 */
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IGrupoImagemRepositorio
    {
        Task<List<GrupoImagem>> ListarPorGrupoAsync(int idGrupo);
        Task<GrupoImagem> BuscarPrincipalPorGrupoAsync(int idGrupo);
        Task<GrupoImagem> BuscarPorIdAsync(int id);
        Task<GrupoImagem> SalvarAsync(GrupoImagem imagem);
        Task ExcluirAsync(int id);
        /// <summary>
        /// Takes the web root path, so this deletion also reaches files on disk.
        /// </summary>
        Task ExcluirGrupoImagemAsync(int idGrupo, string webRootPath);
    }
}
