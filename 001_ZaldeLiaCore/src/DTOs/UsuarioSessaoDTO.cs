/*
 * User identity for a session: user and company ids, type, name and login.
 */
namespace ZaldeLia.Core.DTOs;

public class UsuarioSessaoDTO
{
    public int Id { get; set; }
    public int IdEmpresa { get; set; }
    public TipoUsuario Tipo { get; set; }
    public string NomeUsuario { get; set; } = "";
    public string Login { get; set; } = "";
}
