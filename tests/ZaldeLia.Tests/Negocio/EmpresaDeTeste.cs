using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Context;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Tests.Negocio;

/// <summary>
/// A company and its administrator. The two point at each other (empresa_contratante.idusuariocriacao
/// and usuario.idempresa), so they are saved in one transaction with the company's key checked at commit.
/// </summary>
internal static class EmpresaDeTeste
{
    public static async Task<(EmpresaContratante empresa, Usuario admin)> CriarAsync(ZaldeLiaDbContext db)
    {
        await using var tx = await db.Database.BeginTransactionAsync();
        await db.Database.ExecuteSqlRawAsync(
            "ALTER TABLE empresa_contratante ALTER CONSTRAINT fk_empresa_contratante_usuario_idusuariocriacao DEFERRABLE INITIALLY DEFERRED");
        var empresa = new EmpresaContratante
        {
            NomeFantasia = "Cantina Teste", RazaoSocial = "Cantina Teste Ltda", Cnpj = "12345678000199",
            Endereco = "Rua A", Numero = "10", Complemento = "", Bairro = "Centro", Cidade = "Santos", Uf = "SP",
            Cep = "11010000", Telefone = "", InstagramEmpresa = "", WhatsappEmpresa = "", MetaPixelNome = "",
            MetaPixelId = "", TimeZoneId = "America/Sao_Paulo", Status = true
        };
        db.Add(empresa);
        await db.SaveChangesAsync();
        var admin = new Usuario { IdEmpresa = empresa.Id, NomeUsuario = "Admin", Login = "admin", Senha = "admin123", Tipo = TipoUsuario.Administrador, Status = true };
        db.Add(admin);
        await db.SaveChangesAsync();
        empresa.IdUsuarioCriacao = admin.Id;
        await db.SaveChangesAsync();
        await tx.CommitAsync();
        return (empresa, admin);
    }
}
