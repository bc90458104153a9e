/*
 * Queries the versao endpoints for the latest version record of a nome and canal, or for a check
 * of a local version against the server. Unlike EmpresaCaixaApi, PedidoApi, MonitoramentoApi and
 * TemplateComprovanteApi, these calls pass preferirAutomationKey: false, and each query value is
 * URI-escaped.
 */
using System.Net.Http.Json;

namespace ZaldeLia.Core.DTOs.API;

public sealed class VersaoApi
{
    private readonly ApiHttp _api;
    public VersaoApi(ApiHttp api) => _api = api;

    public Task<ApiResult<VersaoProdDto>> ObterUltimaAsync(string nome, string canal, CancellationToken ct = default)
        => _api.GetAsync<VersaoProdDto>(
            $"versao/ultima?nome={Uri.EscapeDataString(nome)}&canal={Uri.EscapeDataString(canal)}",
            ct, preferirAutomationKey: false);

    /// <summary>
    /// A null versaoLocal is sent as an empty value, ending the query with versaoLocal= and nothing
    /// after it.
    /// </summary>
    public Task<ApiResult<VersaoCheckResponse>> CheckAsync(string nome, string canal, string versaoLocal, CancellationToken ct = default)
        => _api.GetAsync<VersaoCheckResponse>(
            $"versao/check?nome={Uri.EscapeDataString(nome)}&canal={Uri.EscapeDataString(canal)}&versaoLocal={Uri.EscapeDataString(versaoLocal ?? "")}",
            ct, preferirAutomationKey: false);
}

/// <summary>
/// UrlPacoteZip defaults to empty, and DataAlteracao stays null when unset.
/// </summary>
public sealed class VersaoProdDto
{
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public string Canal { get; set; } = "";
    public string Versao { get; set; } = "";
    public string UrlPacoteZip { get; set; } = "";
    public string? Observacao { get; set; }
    public bool Ativo { get; set; }
    public DateTime DataCriacao { get; set; }
    public DateTime? DataAlteracao { get; set; }
}

/// <summary>
/// Every field except TemAtualizacao is nullable and may come back absent.
/// </summary>
public sealed class VersaoCheckResponse
{
    public bool TemAtualizacao { get; set; }
    public string? VersaoLocal { get; set; }
    public string? VersaoServidor { get; set; }
    public string? Canal { get; set; }
    public string? UrlPacoteZip { get; set; }
    public string? Observacao { get; set; }
}
