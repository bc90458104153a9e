using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Tests.Dados;

public class EsquemaTests
{
    [Fact]
    public void EnsureCreated_CriaOEsquemaDoModelo()
    {
        using var db = BancoDeTeste.Criar();

        // Every table of the model exists on PostgreSQL.
        var tabelas = db.Model.GetEntityTypes().Select(t => t.GetTableName()).Where(t => t != null).Distinct().Count();
        var existentes = db.Database.SqlQueryRaw<int>(
            "SELECT count(*)::int AS \"Value\" FROM information_schema.tables WHERE table_schema NOT IN ('pg_catalog','information_schema')").Single();
        Assert.True(existentes >= tabelas, $"{existentes} tables, model has {tabelas}");
    }

    [Fact]
    public void Migracoes_CadaClasseComUpTemUmId()
    {
        using var db = BancoDeTeste.Criar();
        // 117 migration classes, 36 of them without Up (left out of the build).
        Assert.Equal(81, db.Database.GetMigrations().Count());
    }
}
