using Microsoft.AspNetCore.Builder;
using ZaldeLia.Stubs.ServicosExternos;

namespace ZaldeLia.Tests.Core;

/// <summary>
/// Starts the stand-in of the outside services on loopback, and gives HTTP clients that send every
/// request there, keeping its path and query.
/// </summary>
public sealed class ServicosExternosDeTeste : IAsyncLifetime, IHttpClientFactory
{
    private WebApplication _app = null!;
    private Uri _base = null!;

    public async Task InitializeAsync()
    {
        _app = ServidorServicosExternos.Criar(new[] { "--urls", "http://127.0.0.1:0" });
        await _app.StartAsync();
        _base = new Uri(_app.Urls.First());
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    public HttpClient CreateClient(string name) => new(new ParaOServidor(_base));

    private sealed class ParaOServidor(Uri destino) : DelegatingHandler(new HttpClientHandler())
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            request.RequestUri = new UriBuilder(request.RequestUri!) { Scheme = destino.Scheme, Host = destino.Host, Port = destino.Port }.Uri;
            return base.SendAsync(request, ct);
        }
    }
}
