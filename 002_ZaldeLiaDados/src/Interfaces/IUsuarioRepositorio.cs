/*
 * Declares the user store: list all, fetch by id, add and update returning the user, remove
 * returning a bool, and lookup by login and password.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IUsuarioRepositorio
    {
        Task<List<Usuario>> ObterTodosAsync();
        Task<Usuario> ObterPorIdAsync(int id);
        Task<Usuario> AdicionarAsync(Usuario usuario);
        Task<Usuario> AtualizarAsync(Usuario usuario);
        Task<bool> RemoverAsync(int id);
        Task<Usuario> ObterPorLoginESenhaAsync(string login, string senha);
    }
}
