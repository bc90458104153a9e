/*
 * Tests the user service: creating, listing, deactivating and logging in users, login uniqueness,
 * and the limits on what a company-type user may create, edit or delete. Each test seeds an
 * administrator and passes the acting user into every call, so permissions are checked against
 * that user.
 */
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Negocio.Servicos;
using ZaldeLia.Tests.Dados;

namespace ZaldeLia.Tests.Negocio;

public class UsuarioNegocioTests
{
    [Fact]
    public async Task Salva_lista_inativa_e_valida_login()
    {
        using var db = BancoDeTeste.Criar();
        var admin = await Semente.EmpresaComUsuarioAsync(db, TipoUsuario.Administrador);
        var negocio = new UsuarioNegocio(db, new UsuarioRepositorio(db));

        // Name and login are padded with spaces, and the listing and login below show them
        // trimmed.
        var ana = new Usuario { IdEmpresa = admin.IdEmpresa, NomeUsuario = " Ana ", Login = " ana ", Senha = "s1", Tipo = TipoUsuario.Garcom };
        Assert.Equal((true, "Usuário criado com sucesso!"), await negocio.SalvarOuAtualizarAsync(ana, admin));

        var (lista, ok, _) = await negocio.BuscarTodosAsync(admin);
        Assert.True(ok);
        // Listing is by name, so 'Ana' comes before the seeded 'Ana Pizzaria'.
        Assert.Equal(new[] { "Ana", admin.NomeUsuario }, lista.Select(u => u.NomeUsuario));

        Assert.Equal(ana.Id, (await negocio.ValidarLoginAsync("ANA", "s1"))?.Id);
        Assert.Null(await negocio.ValidarLoginAsync("ana", "errada"));

        // Deleting only sets Status to false, and the inactive user can then no longer log in.
        Assert.True((await negocio.ExcluirUsuarioAsync(admin, ana.Id)).ok);
        Assert.False(db.NovoContexto().Usuarios.Single(u => u.Id == ana.Id).Status);
        Assert.Null(await negocio.ValidarLoginAsync("ana", "s1"));
    }

    [Fact]
    public async Task Recusa_login_repetido_mesmo_em_outra_caixa()
    {
        using var db = BancoDeTeste.Criar();
        var admin = await Semente.EmpresaComUsuarioAsync(db, TipoUsuario.Administrador);
        var negocio = new UsuarioNegocio(db, new UsuarioRepositorio(db));

        var outro = new Usuario { IdEmpresa = admin.IdEmpresa, NomeUsuario = "Outro", Login = admin.Login.ToUpper(), Senha = "x", Tipo = TipoUsuario.Garcom };
        // A login that differs from the admin's only by case is refused.
        Assert.Equal((false, "Já existe um usuário com este login."), await negocio.SalvarOuAtualizarAsync(outro, admin));
    }

    [Fact]
    public async Task Usuario_da_empresa_cria_so_equipe_da_propria_empresa()
    {
        using var db = BancoDeTeste.Criar();
        var admin = await Semente.EmpresaComUsuarioAsync(db, TipoUsuario.Administrador);
        var negocio = new UsuarioNegocio(db, new UsuarioRepositorio(db));
        var gerente = new Usuario { IdEmpresa = admin.IdEmpresa, NomeUsuario = "Gerente", Login = "gerente", Senha = "g", Tipo = TipoUsuario.Empresa };
        Assert.True((await negocio.SalvarOuAtualizarAsync(gerente, admin)).ok);

        var chefe = new Usuario { IdEmpresa = admin.IdEmpresa, NomeUsuario = "Chefe", Login = "chefe", Senha = "c", Tipo = TipoUsuario.Administrador };
        // A company-type user can't create an administrator.
        Assert.False((await negocio.SalvarOuAtualizarAsync(chefe, gerente)).ok);

        var caixa = new Usuario { IdEmpresa = 999, NomeUsuario = "Caixa", Login = "caixa", Senha = "c", Tipo = TipoUsuario.Operador };
        Assert.True((await negocio.SalvarOuAtualizarAsync(caixa, gerente)).ok);
        // The operator was given company 999, yet after saving it belongs to the creator's
        // company.
        Assert.Equal(admin.IdEmpresa, caixa.IdEmpresa);

        // A user can't delete their own account.
        Assert.False((await negocio.ExcluirUsuarioAsync(gerente, gerente.Id)).ok);

        var tomada = new Usuario { Id = admin.Id, IdEmpresa = admin.IdEmpresa, NomeUsuario = "Chefe", Login = "chefe", Senha = "nova", Tipo = TipoUsuario.Garcom, Status = true };
        Assert.Equal((false, "Sem permissão para alterar este usuário."), await negocio.SalvarOuAtualizarAsync(tomada, gerente));
        // The manager can't edit the admin's record, and the admin's original password still
        // works, so nothing was saved.
        Assert.NotNull(await negocio.ValidarLoginAsync(admin.Login, "s3nha"));
    }
}
