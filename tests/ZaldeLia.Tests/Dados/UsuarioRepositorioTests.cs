/*
 * Tests the user repository's listing, login lookup and removal, with an inactive second user
 * beside the seeded one. Reads go through a separate context.
 */
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Tests.Dados;

public class UsuarioRepositorioTests
{
    [Fact]
    public async Task Usuarios_LoginIgnoraMaiusculasEExigeSenhaEUsuarioAtivo()
    {
        using var db = BancoDeTeste.Criar();
        var ana = await Semente.EmpresaComUsuarioAsync(db);
        var repo = new UsuarioRepositorio(db);
        var beto = await repo.AdicionarAsync(new Usuario
        {
            IdEmpresa = ana.IdEmpresa, NomeUsuario = "Beto", Login = "beto", Senha = "x", Status = false,
            Tipo = TipoUsuario.Garcom, IdUsuarioCriacao = ana.Id,
        });

        using var outro = db.NovoContexto();
        var leitura = new UsuarioRepositorio(outro);
        Assert.Equal(2, (await leitura.ObterTodosAsync())!.Count);
        var logado = await leitura.ObterPorLoginESenhaAsync("ANA.PIZZARIA", "s3nha");
        // The login matches regardless of case, and the user's company is loaded with it.
        Assert.Equal("Pizzaria", logado!.EmpresaContratante.NomeFantasia);
        Assert.Null(await leitura.ObterPorLoginESenhaAsync("ana.pizzaria", "errada"));
        // Beto's password is right, but his Status is false, so there is no match.
        Assert.Null(await leitura.ObterPorLoginESenhaAsync("beto", "x"));

        // Removal returns true the first time and false once the id no longer exists.
        Assert.True(await repo.RemoverAsync(beto.Id));
        Assert.False(await repo.RemoverAsync(beto.Id));
    }
}
