using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using ZaldeLia.Dados.Context;

namespace ZaldeLia.Tests;

/// <summary>
/// Gives each test its own PostgreSQL database, dropped and created from the model with
/// EnsureCreated() plus the product code constraint, on the server that ZALDELIA_CONNECTION names (test.sh sets it).
/// </summary>
public static class BancoDeTeste
{
    public static ZaldeLiaDbContext Criar([CallerFilePath] string arquivo = "", [CallerMemberName] string teste = "")
    {
        var nome = "zt_" + Path.GetFileNameWithoutExtension(arquivo) + "_" + teste;
        nome = new string(nome.ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        if (nome.Length > 60) nome = nome[..52] + "_" + nome.Aggregate(0u, (h, c) => h * 31 + c) % 10_000_000;

        var conexao = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ZALDELIA_CONNECTION")
            ?? throw new InvalidOperationException("ZALDELIA_CONNECTION is not set: run ./test.sh"))
        { Database = nome };

        var db = NovoContexto(conexao.ConnectionString);
        db.Database.EnsureDeleted();
        db.Database.EnsureCreated();
        // As the migration AddConstraintProdutoEmpresaCodigo does: the product import's ON CONFLICT names this constraint.
        db.Database.ExecuteSqlRaw("ALTER TABLE produto ADD CONSTRAINT uq_produto_empresa_codigo UNIQUE USING INDEX ux_produto_empresa_codigo");
        return db;
    }

    /// <summary>A second context on the same database, as a new request would open.</summary>
    public static ZaldeLiaDbContext NovoContexto(this ZaldeLiaDbContext db) =>
        NovoContexto(db.Database.GetConnectionString()!);

    private static ZaldeLiaDbContext NovoContexto(string conexao) =>
        new(new DbContextOptionsBuilder<ZaldeLiaDbContext>().UseNpgsql(conexao).Options);
}
