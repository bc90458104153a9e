/*
 * Tests a mix of web-layer helpers, each fed hand-built inputs: reading the company id and other
 * claims from a JWT or a ClaimsPrincipal, rendering the delete-button tag helper to HTML, building
 * the SweetAlert script, and storing typed objects in a distributed session. The last test runs
 * SQL through BancoDeTeste and uses pg_sleep, a PostgreSQL function, to force a query timeout for
 * DbExec. DbExec is configured through a static call, so that test resets the setting in a finally
 * block before it ends.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Session;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Core.Execution;
using ZaldeLia.Core.Extensions;
using ZaldeLia.Core.Helpers;

namespace ZaldeLia.Tests.Core;

public class WebHelpersTests
{
    [Fact]
    public void Jwt_da_a_empresa_e_as_claims_e_null_quando_falta_ou_nao_e_numero()
    {
        // The token has only the given claims and no signing credentials, so the asserts show that
        // the parser reads claims from a token it is not given a key for.
        string Token(params Claim[] claims) => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: claims));

        Assert.Equal(7, JwtParser.TryGetEmpresaId(Token(new Claim("empresa_id", "7"), new Claim("nome", "Ana"))));
        // Both claim spellings, "empresa_id" and "empresaId", must give the company id.
        Assert.Equal(8, JwtParser.TryGetEmpresaId(Token(new Claim("empresaId", "8"))));
        Assert.Equal("Ana", JwtParser.TryGetClaim(Token(new Claim("nome", "Ana")), "nome"));
        // A claim that is not a number gives null instead of an exception, as does a string that
        // is not a JWT at all.
        Assert.Null(JwtParser.TryGetEmpresaId(Token(new Claim("empresa_id", "abc"))));
        Assert.Null(JwtParser.TryGetEmpresaId("nao.e.jwt"));
        Assert.Null(JwtParser.TryGetClaim("nao.e.jwt", "nome"));

        // GetEmpresaId reads the same "empresa_id" claim from a principal, and an identity with no
        // claims gives null.
        var usuario = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("empresa_id", "12") }));
        Assert.Equal(12, usuario.GetEmpresaId());
        Assert.Null(new ClaimsPrincipal(new ClaimsIdentity()).GetEmpresaId());
    }

    /// <summary>
    /// Builds URLs as "/{Controller}/{Action}?" plus the route values joined by "&amp;", so the
    /// asserts can match exact strings; with no route values the URL ends in a bare "?".
    /// </summary>
    private sealed class UrlHelperDeTeste : IUrlHelper
    {
        public ActionContext ActionContext { get; } = new();
        public string? Action(UrlActionContext c) =>
            $"/{c.Controller}/{c.Action}?" + string.Join("&", new Microsoft.AspNetCore.Routing.RouteValueDictionary(c.Values).Select(v => $"{v.Key}={v.Value}"));
        public string? Content(string? contentPath) => contentPath;
        public bool IsLocalUrl(string? url) => true;
        public string? Link(string? routeName, object? values) => null;
        public string? RouteUrl(UrlRouteContext routeContext) => null;
    }

    private sealed class UrlHelperFactoryDeTeste : IUrlHelperFactory
    {
        public IUrlHelper GetUrlHelper(ActionContext context) => new UrlHelperDeTeste();
    }

    /// <summary>
    /// Runs Process with an empty ViewContext, no attributes and empty child content, then writes
    /// the output with HtmlEncoder.Default, so the "&amp;" in data-url appears as "&amp;amp;".
    /// </summary>
    private static string Renderizar(DeleteButtonTagHelper tag)
    {
        tag.ViewContext = new ViewContext();
        var output = new TagHelperOutput("delete-button", new TagHelperAttributeList(),
            (_, _) => Task.FromResult<TagHelperContent>(new DefaultTagHelperContent()));
        tag.Process(new TagHelperContext(new TagHelperAttributeList(), new Dictionary<object, object>(), "x"), output);
        using var w = new StringWriter();
        output.WriteTo(w, HtmlEncoder.Default);
        return w.ToString();
    }

    [Fact]
    public void Botao_de_excluir_leva_url_confirmacao_e_modo_de_atualizar()
    {
        // RouteId 5 and RouteIdItem 9 become "id=5&idItem=9", ObjectName "produto" fills the
        // default confirm text, and a RefreshMode of only whitespace is expected to fall back to
        // "page".
        var html = Renderizar(new DeleteButtonTagHelper(new UrlHelperFactoryDeTeste())
        {
            Controller = "Produto", Action = "Excluir", RouteId = 5, RouteIdItem = 9, ObjectName = "produto", RefreshMode = " ", ButtonClass = "btn"
        });
        // The given ButtonClass "btn" is kept and "js-delete-button" is appended after it.
        Assert.StartsWith("<button type=\"button\" class=\"btn js-delete-button\"", html);
        Assert.Contains("data-url=\"/Produto/Excluir?id=5&amp;idItem=9\"", html);
        Assert.Contains("data-confirm=\"Deseja realmente excluir este produto?\"", html);
        Assert.Contains("data-refresh=\"page\"", html);
        Assert.EndsWith("<i class=\"fas fa-trash\"></i></button>", html);

        // Without ids the URL carries no query values, and ConfirmText replaces the default
        // question built from ObjectName.
        var semId = Renderizar(new DeleteButtonTagHelper(new UrlHelperFactoryDeTeste()) { Controller = "Mesa", Action = "Excluir", ConfirmText = "Apagar?" });
        Assert.Contains("data-url=\"/Mesa/Excluir?\"", semId);
        Assert.Contains("data-confirm=\"Apagar?\"", semId);
    }

    [Fact]
    public void Script_de_alerta_escapa_o_texto_e_reabre_o_modal()
    {
        var js = WebScripts.DispararSweetAlertReabrirModal(new DispararSweetAlertReabrirModalRequestDTO
        {
            Titulo = "Atenção", Mensagem = "Rua d'Água\nfechada", Tipo = "", NomeModal = "modalEndereco", ReabrirModal = true
        });
        Assert.Contains("getElementById('modalEndereco')", js);
        Assert.Contains("modal.show()", js);
        Assert.Contains("icon: 'info'", js);
        Assert.Contains(@"text: 'Rua d\u0027\u00C1gua\nfechada'", js);

        // With no NomeModal the script must not touch bootstrap.Modal, even though ReabrirModal is
        // true.
        var semModal = WebScripts.DispararSweetAlertReabrirModal(new DispararSweetAlertReabrirModalRequestDTO { Mensagem = "ok", ReabrirModal = true });
        Assert.DoesNotContain("bootstrap.Modal", semModal);
    }

    [Fact]
    public async Task Sessao_guarda_e_devolve_o_objeto_e_chave_ausente_da_o_padrao()
    {
        // Both sessions share this in-memory cache and the key "s1"; the writer is created as a
        // new session, and CommitAsync must run before the reader's LoadAsync can see the values.
        var cache = new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions()));
        var sessao = new DistributedSession(cache, "s1", TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(5), () => true, NullLoggerFactory.Instance, true);

        sessao.SetObject("pedido", new DashboardFiltroDTO { TipoConsulta = "Mensal" });
        sessao.SetObject("n", 3);
        await sessao.CommitAsync();

        var lida = new DistributedSession(cache, "s1", TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(5), () => true, NullLoggerFactory.Instance, false);
        await lida.LoadAsync();
        Assert.Equal("Mensal", lida.GetObject<DashboardFiltroDTO>("pedido")!.TipoConsulta);
        Assert.Equal(3, lida.GetObject<int>("n"));
        // A missing key gives the type's default: null for a class, 0 for an int.
        Assert.Null(lida.GetObject<DashboardFiltroDTO>("outra"));
        Assert.Equal(0, lida.GetObject<int>("outra"));
    }

    [Fact]
    public async Task DbExec_repete_a_consulta_que_estourou_o_tempo_e_sem_repeticao_propaga()
    {
        using var db = BancoDeTeste.Criar();
        var tentativas = 0;
        // The first attempt sleeps 5 seconds against a 1 second timeout and is cancelled; any
        // later attempt counts users, which is 0 in a fresh database.
        Task<int> Consulta(CancellationToken ct) => ++tentativas == 1
            ? db.Database.ExecuteSqlRawAsync("SELECT pg_sleep(5)", ct)
            : db.Usuarios.CountAsync(ct);

        try
        {
            // With RetryCount 1 the timed-out query is repeated once, so it runs 2 times and
            // returns the count of the second run.
            DbExec.Configure(new DbExecutionOptions { DefaultQueryTimeoutSeconds = 1, RetryCount = 1, RetryDelayMs = 10 });
            Assert.Equal(0, await DbExec.RunAsync(Consulta));
            Assert.Equal(2, tentativas);

            tentativas = 0;
            // Without RetryCount set, the test expects the cancellation to reach the caller after
            // a single attempt.
            DbExec.Configure(new DbExecutionOptions { DefaultQueryTimeoutSeconds = 1 });
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => DbExec.RunAsync(Consulta));
            Assert.Equal(1, tentativas);
        }
        finally
        {
            // The configuration is static, so it is reset here by passing null; otherwise the 1
            // second timeout would remain for every later test that uses DbExec.
            DbExec.Configure(null!);
        }
    }
}
