// Creates the schema on the database ZALDELIA_CONNECTION names, a company with its administrator
// and a waiter, then checks the waiter's login through UsuarioNegocio.
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Negocio.Servicos;

if (Environment.GetEnvironmentVariable("ZALDELIA_CONNECTION") == null)
    throw new InvalidOperationException("Set ZALDELIA_CONNECTION (./test.sh shows the one it exports).");
using var db = new ZaldeLiaDbContext();
if (db.Database.EnsureCreated())
{
    // As the migration AddConstraintProdutoEmpresaCodigo does: the product import's ON CONFLICT names this constraint.
    db.Database.ExecuteSqlRaw("ALTER TABLE produto ADD CONSTRAINT uq_produto_empresa_codigo UNIQUE USING INDEX ux_produto_empresa_codigo");
    Console.WriteLine("Schema created.");
}
else Console.WriteLine("Schema already there.");

var usuarios = new UsuarioNegocio(db, new UsuarioRepositorio(db));
var admin = await usuarios.ValidarLoginAsync("admin", "admin123");
if (admin == null)
{
    // The company and its first user point at each other (empresa_contratante.idusuariocriacao and
    // usuario.idempresa), so both are saved in one transaction with the company's key checked at commit.
    await using var tx = await db.Database.BeginTransactionAsync();
    await db.Database.ExecuteSqlRawAsync(
        "ALTER TABLE empresa_contratante ALTER CONSTRAINT fk_empresa_contratante_usuario_idusuariocriacao DEFERRABLE INITIALLY DEFERRED");
    var empresa = new EmpresaContratante
    {
        NomeFantasia = "Cantina Exemplo", RazaoSocial = "Cantina Exemplo Ltda", Cnpj = "12345678000199",
        Endereco = "Rua A", Numero = "10", Complemento = "", Bairro = "Centro", Cidade = "Santos", Uf = "SP",
        Cep = "11010000", Telefone = "", InstagramEmpresa = "", WhatsappEmpresa = "", MetaPixelNome = "",
        MetaPixelId = "", TimeZoneId = "America/Sao_Paulo", Status = true
    };
    db.Add(empresa);
    await db.SaveChangesAsync();
    admin = new Usuario { IdEmpresa = empresa.Id, NomeUsuario = "Admin", Login = "admin", Senha = "admin123", Tipo = TipoUsuario.Administrador, Status = true };
    db.Add(admin);
    await db.SaveChangesAsync();
    empresa.IdUsuarioCriacao = admin.Id;
    await db.SaveChangesAsync();
    await tx.CommitAsync();
    Console.WriteLine($"Company {empresa.Id} '{empresa.NomeFantasia}' and its administrator (user {admin.Id}) created.");
}

var garcom = new Usuario { IdEmpresa = admin.IdEmpresa, NomeUsuario = "Ana", Login = "ana", Senha = "ana123", Tipo = TipoUsuario.Garcom };
Console.WriteLine($"Save waiter 'ana': {(await usuarios.SalvarOuAtualizarAsync(garcom, admin)).msg}");

var login = await usuarios.ValidarLoginAsync("ANA", "ana123");
Console.WriteLine(login == null ? "Login 'ANA' / ana123: refused"
    : $"Login 'ANA' / ana123: accepted, user {login.Id} {login.NomeUsuario} ({login.Tipo}) of {login.EmpresaContratante.NomeFantasia}");
Console.WriteLine($"Login 'ana' / wrong password: {(await usuarios.ValidarLoginAsync("ana", "errada") == null ? "refused" : "accepted")}");
