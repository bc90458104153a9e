/*
 * Declares login validation, where a null Usuario is the failed case, plus user CRUD calls scoped
 * by the logged-in user that report ok and a message.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface;

public interface IUsuarioNegocio
{
    Task<Usuario?> ValidarLoginAsync(string login, string senha);

    Task<(List<Usuario> data, bool ok, string msg)> BuscarTodosAsync(Usuario usuarioLogado);
    Task<(Usuario? item, bool ok, string msg)> ObterUsuarioAsync(Usuario usuarioLogado, int id);
    Task<(bool ok, string msg)> SalvarOuAtualizarAsync(Usuario usuarioSalvar, Usuario usuarioLogado);
    Task<(bool ok, string msg)> ExcluirUsuarioAsync(Usuario usuarioLogado, int id);
}
