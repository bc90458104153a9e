/*
 * Client for the pedido endpoints, each method a thin call through the shared ApiHttp with
 * preferirAutomationKey: true. The gerenciador calls list pedidos by date range and page, read one
 * by number, and ask for a reprint or a cancellation. The automation calls fetch pedidos to
 * process, either plain or wrapped in a claim, then confirm claims as received and processed,
 * renew them and reconcile. Optional filters become query parameters only when supplied, and
 * caixaId and claimId are URI-escaped first. The DTOs after the class carry the bodies and replies
 * of these calls.
 */
using System.Text.Json;

namespace ZaldeLia.Core.DTOs.API;

public sealed class PedidoApi
{
    private readonly ApiHttp _api;
    public PedidoApi(ApiHttp api) => _api = api;

    public Task<ApiResult<PedidoGerenciadorListaResponse>> ListarGerenciadorAsync(
        DateTime dataInicio,
        DateTime dataFim,
        long? numero,
        int pagina,
        int tamanhoPagina,
        CancellationToken ct = default)
    {
        // Dates use the yyyy-MM-dd format, so the time of day is dropped; pagina 2 and
        // tamanhoPagina 50 start the query as pagina=2&tamanhoPagina=50.
        var path = $"pagina={pagina}&tamanhoPagina={tamanhoPagina}&dataInicio={dataInicio:yyyy-MM-dd}&dataFim={dataFim:yyyy-MM-dd}";

        // numero is appended only when it has a value, so null leaves the number filter out
        // entirely.
        if (numero.HasValue)
            path += $"&numero={numero.Value}";

        // The leading ? is added here because path holds only the query string.
        return _api.GetAsync<PedidoGerenciadorListaResponse>("/pedido/gerenciador?" + path, ct, preferirAutomationKey: true);
    }

    public Task<ApiResult<PedidoGerenciadorDetalheDTO>> ObterDetalheGerenciadorAsync(
        long numero,
        CancellationToken ct = default)
        => _api.GetAsync<PedidoGerenciadorDetalheDTO>($"/pedido/gerenciador/{numero}", ct, preferirAutomationKey: true);

    public Task<ApiResult<List<PedidoReimpressaoAutomationDTO>>> ObterReimpressoesPendentesAsync(CancellationToken ct = default)
        => _api.GetAsync<List<PedidoReimpressaoAutomationDTO>>("/pedido/automation/reimpressoes", ct, preferirAutomationKey: true);

    /// <summary>
    /// Uses the same DTO and id as RegistrarErroReimpressaoAsync below; only the processada or erro
    /// path segment differs.
    /// </summary>
    public Task<ApiResult<PedidoAcaoResponse>> ConfirmarReimpressaoAsync(long id, PedidoReimpressaoConfirmacaoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<PedidoReimpressaoConfirmacaoDTO, PedidoAcaoResponse>($"/pedido/automation/reimpressao/{id}/processada", dto, ct, preferirAutomationKey: true);

    public Task<ApiResult<PedidoAcaoResponse>> RegistrarErroReimpressaoAsync(long id, PedidoReimpressaoConfirmacaoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<PedidoReimpressaoConfirmacaoDTO, PedidoAcaoResponse>($"/pedido/automation/reimpressao/{id}/erro", dto, ct, preferirAutomationKey: true);

    /// <summary>
    /// A POST with no body, whose only input is the pedido number in the path.
    /// </summary>
    public Task<ApiResult<PedidoAcaoResponse>> ReimprimirGerenciadorAsync(long numero, CancellationToken ct = default)
        => _api.PostNoBodyAsync<PedidoAcaoResponse>($"/pedido/gerenciador/{numero}/reimprimir", ct, preferirAutomationKey: true);

    public Task<ApiResult<PedidoAcaoResponse>> CancelarGerenciadorAsync(long numero, CancelarPedidoGerenciadorDTO dto, CancellationToken ct = default)
        => _api.PostAsync<CancelarPedidoGerenciadorDTO, PedidoAcaoResponse>($"/pedido/gerenciador/{numero}/cancelar", dto, ct, preferirAutomationKey: true);

    public Task<ApiResult<PedidoDto>> ObterPorNumeroAsync(
    long numero,
    int? empresaId = null,
    CancellationToken ct = default)
    {
        var path = $"/pedido/{numero}";

        // idEmpresa is added only when empresaId is given; numero 120 with empresaId 3 gives
        // /pedido/120?idEmpresa=3.
        if (empresaId is not null)
            path += $"?idEmpresa={empresaId.Value}";

        return _api.GetAsync<PedidoDto>(path, ct, preferirAutomationKey: true);
    }

    public Task<ApiResult<ReprocessarResponse>> MarcarParaReprocessarAsync(
        long numero,
        int? empresaId = null,
        CancellationToken ct = default)
    {
        var path = $"/pedido/{numero}/reprocessar";

        // Same optional idEmpresa suffix as ObterPorNumeroAsync, sent on a POST with no body.
        if (empresaId is not null)
            path += $"?idEmpresa={empresaId.Value}";

        return _api.PostNoBodyAsync<ReprocessarResponse>(path, ct, preferirAutomationKey: true);
    }

    public Task<ApiResult<ContagemResponse>> ContarPorStatusAsync(
        int status,
        int? empresaId = null,
        CancellationToken ct = default)
    {
        // status goes out as its int value; status 2 with empresaId 7 gives
        // /pedido/contar?status=2&idEmpresa=7.
        var query = $"status={status}";
        if (empresaId is not null)
            query += $"&idEmpresa={empresaId.Value}";

        return _api.GetAsync<ContagemResponse>("/pedido/contar?" + query, ct, preferirAutomationKey: true);
    }

    public Task<ApiResult<List<PedidoJsonDTO>>> ObterParaProcessarAsync(string? caixaId = null, CancellationToken ct = default)
    {
        var path = "/pedido/para-processar";
        // A null, empty or whitespace caixaId leaves out destino; otherwise the value is trimmed
        // and escaped, so " CX 1 " becomes ?destino=CX%201.
        if (!string.IsNullOrWhiteSpace(caixaId))
            path += "?destino=" + Uri.EscapeDataString(caixaId.Trim());

        return _api.GetAsync<List<PedidoJsonDTO>>(path, ct, preferirAutomationKey: true);
    }


    /// <summary>
    /// Same destino handling as ObterParaProcessarAsync, but each item is a PedidoClaimDTO that
    /// pairs the pedido with its ClaimId, CaixaId and expiry.
    /// </summary>
    public Task<ApiResult<List<PedidoClaimDTO>>> ObterParaProcessarComClaimAsync(string? caixaId = null, CancellationToken ct = default)
    {
        var path = "/pedido/automation/para-processar";
        if (!string.IsNullOrWhiteSpace(caixaId))
            path += "?destino=" + Uri.EscapeDataString(caixaId.Trim());

        return _api.GetAsync<List<PedidoClaimDTO>>(path, ct, preferirAutomationKey: true);
    }

    /// <summary>
    /// Unlike caixaId, claimId is escaped but not trimmed, so surrounding spaces are sent as %20.
    /// </summary>
    public Task<ApiResult<ClaimConfirmacaoResponse>> ConfirmarClaimRecebidoAsync(string claimId, ClaimConfirmacaoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<ClaimConfirmacaoDTO, ClaimConfirmacaoResponse>($"/pedido/automation/claim/{Uri.EscapeDataString(claimId)}/recebido", dto, ct, preferirAutomationKey: true);

    public Task<ApiResult<ClaimConfirmacaoResponse>> ConfirmarClaimProcessadoAsync(string claimId, ClaimConfirmacaoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<ClaimConfirmacaoDTO, ClaimConfirmacaoResponse>($"/pedido/automation/claim/{Uri.EscapeDataString(claimId)}/processado", dto, ct, preferirAutomationKey: true);

    /// <summary>
    /// Reuses ClaimConfirmacaoDTO as its body; the reply adds an ExpiraEmUtc that the confirm calls
    /// don't return.
    /// </summary>
    public Task<ApiResult<ClaimRenovacaoResponse>> RenovarClaimAsync(string claimId, ClaimConfirmacaoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<ClaimConfirmacaoDTO, ClaimRenovacaoResponse>($"/pedido/automation/claim/{Uri.EscapeDataString(claimId)}/renovar", dto, ct, preferirAutomationKey: true);

    /// <summary>
    /// The body names the pedido, the claim id held before, and when the pedido was processed
    /// locally; the reply reports JaEstavaProcessado and ClaimAtualizado.
    /// </summary>
    public Task<ApiResult<ReconciliarPedidoProcessadoResponse>> ReconciliarProcessadoAsync(ReconciliarPedidoProcessadoDTO dto, CancellationToken ct = default)
        => _api.PostAsync<ReconciliarPedidoProcessadoDTO, ReconciliarPedidoProcessadoResponse>("/pedido/automation/reconciliar-processado", dto, ct, preferirAutomationKey: true);

    // Ex.: "pedido/{numero}/marcar-processado"
    public Task<ApiResult<RetornoDto>> MarcarProcessadoAsync(long numero, string? caixaId = null, CancellationToken ct = default)
    {
        var path = $"/pedido/{numero}/marcar-processado";
        // The optional destino is trimmed and escaped just as in ObterParaProcessarAsync.
        if (!string.IsNullOrWhiteSpace(caixaId))
            path += "?destino=" + Uri.EscapeDataString(caixaId.Trim());

        return _api.PostNoBodyAsync<RetornoDto>(path, ct, preferirAutomationKey: true);
    }

    // Ex.: "pedido/reconciliar-nao-processados"
    public Task<ApiResult<RetornoDto>> ReconciliarNaoProcessadosAsync(string? caixaId = null, CancellationToken ct = default)
    {
        var path = "/pedido/reconciliar-nao-processados";
        if (!string.IsNullOrWhiteSpace(caixaId))
            path += "?destino=" + Uri.EscapeDataString(caixaId.Trim());

        return _api.PostNoBodyAsync<RetornoDto>(path, ct, preferirAutomationKey: true);
    }
}

/// <summary>
/// Reduced pedido view from ObterPorNumeroAsync; StatusZaldeliaAutomation is a plain int, with no
/// enum mapping here.
/// </summary>
public sealed class PedidoDto
{
    public int Id { get; set; }
    public int IdEmpresa { get; set; }
    public string? NomeCliente { get; set; }
    public string? TipoEntrega { get; set; }
    public int StatusZaldeliaAutomation { get; set; }
    public decimal ValorTotal { get; set; }
}

/// <summary>
/// Retorno starts as a new RetornoDto, so it isn't null when the server omits it.
/// </summary>
public sealed class ReprocessarResponse
{
    public long Numero { get; set; }
    public RetornoDto Retorno { get; set; } = new();
}

public sealed class RetornoDto
{
    public int Status { get; set; }
    public string? Message { get; set; }
}

public sealed class ContagemResponse
{
    public int Status { get; set; }
    public int Total { get; set; }
}

public sealed class ClaimConfirmacaoResponse
{
    public bool Success { get; set; }
    public int? Pedido { get; set; }
    public string? ClaimId { get; set; }
    public string? Status { get; set; }
    public string? Mensagem { get; set; }
}

public sealed class ClaimRenovacaoResponse
{
    public bool Success { get; set; }
    public string? ClaimId { get; set; }
    public string? Status { get; set; }
    public DateTime ExpiraEmUtc { get; set; }
    public string? Mensagem { get; set; }
}

/// <summary>
/// Pedido is nullable, so an item can arrive without its body while IdPedido still identifies it.
/// </summary>
public sealed class PedidoClaimDTO
{
    public string ClaimId { get; set; } = "";

    public int IdPedido { get; set; }

    public string CaixaId { get; set; } = "";

    public DateTime ExpiraEmUtc { get; set; }

    public PedidoJsonDTO? Pedido { get; set; }
}

/// <summary>
/// String fields default to empty rather than null when the caller leaves them unset.
/// </summary>
public sealed class ReconciliarPedidoProcessadoDTO
{
    public int IdPedido { get; set; }

    public string ClaimIdAnterior { get; set; } = "";

    public string CaixaId { get; set; } = "";

    public string AutomationInstanceId { get; set; } = "";

    public DateTime ProcessadoLocalmenteEmUtc { get; set; }
}

public sealed class ReconciliarPedidoProcessadoResponse
{
    public bool Success { get; set; }

    public int IdPedido { get; set; }

    public string? ClaimId { get; set; }

    public bool JaEstavaProcessado { get; set; }

    public bool ClaimAtualizado { get; set; }

    public string Status { get; set; } = "";

    public string? Mensagem { get; set; }
}

/// <summary>
/// Shared body of ConfirmarClaimRecebidoAsync, ConfirmarClaimProcessadoAsync and RenovarClaimAsync;
/// it carries only the id of the calling automation instance.
/// </summary>
public sealed class ClaimConfirmacaoDTO
{
    public string AutomationInstanceId { get; set; } = "";
}
