using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Context;

namespace ZaldeLia.Tests.Dados;

public class EsquemaTests
{
    [Fact]
    public void EnsureCreated_CriaTodasAsTabelasDoModelo()
    {
        using var db = BancoDeTeste.Criar();

        var doModelo = db.Model.GetEntityTypes().Select(t => t.GetTableName()).OfType<string>().ToHashSet();
        var noBanco = db.Database.SqlQueryRaw<string>(
            "SELECT table_name AS \"Value\" FROM information_schema.tables WHERE table_schema = 'public'").ToHashSet();

        Assert.Subset(noBanco, doModelo);
    }

    [Fact]
    public void ContextoSemOpcoes_UsaZaldeliaConnectionEConheceCadaMigracaoComUp()
    {
        using var db = new ZaldeLiaDbContext();

        Assert.Equal(Environment.GetEnvironmentVariable("ZALDELIA_CONNECTION"), db.Database.GetConnectionString());
        // 117 migration classes, 36 of them without Up (left out of the build).
        Assert.Equal(81, db.Database.GetMigrations().Count());
    }
}
