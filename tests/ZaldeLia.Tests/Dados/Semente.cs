using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Tests.Dados;

/// <summary>Rows that most repository tests start from, written through the repositories.</summary>
internal static class Semente
{
    /// <summary>
    /// A company and its first user. Each row needs the other (usuario.idempresa and
    /// empresa_contratante.idusuariocriacao are both required and not deferrable), so the test
    /// database defers the company's key and both rows go in within one transaction.
    /// </summary>
    public static async Task<Usuario> EmpresaComUsuarioAsync(ZaldeLiaDbContext db, TipoUsuario tipo = TipoUsuario.Empresa, string nome = "Pizzaria")
    {
        await db.Database.ExecuteSqlRawAsync(
            "ALTER TABLE empresa_contratante ALTER CONSTRAINT fk_empresa_contratante_usuario_idusuariocriacao DEFERRABLE INITIALLY DEFERRED");
        await using var tx = await db.Database.BeginTransactionAsync();
        var empresas = new EmpresaRepositorio(db);
        var empresa = (await empresas.SalvarEmpresaAsync(new EmpresaContratante
        {
            NomeFantasia = nome, RazaoSocial = nome + " Ltda", Cnpj = "12345678000199", Endereco = "Rua XV",
            Numero = "10", Bairro = "Centro", Cidade = "Curitiba", Uf = "PR", Cep = "80020000", Status = true,
        }))!;
        var usuario = await new UsuarioRepositorio(db).AdicionarAsync(new Usuario
        {
            IdEmpresa = empresa.Id, NomeUsuario = "Ana " + nome, Login = "ana." + nome.ToLower(), Senha = "s3nha", Tipo = tipo, Status = true,
        });
        empresa.IdUsuarioCriacao = usuario.Id;
        await empresas.SalvarEmpresaAsync(empresa);
        await tx.CommitAsync();
        return usuario;
    }

    public static async Task<Grupo> GrupoAsync(ZaldeLiaDbContext db, Usuario u, string codigo, string nome)
    {
        var tipoUso = await db.TipoUsos.FirstOrDefaultAsync() ?? new TipoUso { Nome = "Pizza" };
        return await new GrupoProdutoRepositorio(db).SalvarGrupoAsync(new Grupo
        {
            IdEmpresa = u.IdEmpresa, CodigoTerceiro = codigo, Nome = nome, Ordem = 1, Status = true,
            TipoUso = tipoUso, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id,
        });
    }

    public static Task<Produto> ProdutoAsync(ZaldeLiaDbContext db, Usuario u, Grupo g, string codigo, string nome, decimal valor) =>
        new ProdutoRepositorio(db).SalvarProdutoAsync(new Produto
        {
            IdEmpresa = u.IdEmpresa, IdGrupo = g.Id, CodigoTerceiro = codigo, Nome = nome, Ordem = 1, Status = true,
            ValorBase = valor, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id,
        });

    public static Task<GrupoExtra> GrupoExtraAsync(ZaldeLiaDbContext db, Usuario u, string codigo, string nome) =>
        new GrupoExtraRepositorio(db).SalvarGrupoExtraAsync(new GrupoExtra
        {
            IdEmpresa = u.IdEmpresa, CodigoTerceiro = codigo, NomeGrupoExtra = nome, Status = true, DataCriacao = DateTime.UtcNow, IdUsuarioCriacao = u.Id,
        });

    /// <summary>A division of the group's usage type (nothing in Dados saves one: the caller adds it).</summary>
    public static Divisao Divisao(Usuario u, Grupo g, string codigo, int partes) => new()
    {
        IdEmpresa = u.IdEmpresa, CodigoTerceiro = codigo, NomeDivisao = codigo, QuantidadeDivisoes = partes, IdTipoUso = g.IdTipoUso,
    };
}
