/*
 * Wraps the empresa-caixa endpoints over a shared ApiHttp: listing the caixas of one empresa,
 * saving one from an EmpresaCaixaSalvarDto, and activating or inactivating one by id. Each method
 * only builds the path and hands the call to ApiHttp with preferirAutomationKey: true, returning
 * its ApiResult as is.
 */
using ZaldeLia.Core.DTOs.API.Response;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Core.DTOs.API;

public sealed class EmpresaCaixaApi
{
    private readonly ApiHttp _api;
    public EmpresaCaixaApi(ApiHttp api) => _api = api;
    public Task<ApiResult<List<EmpresaCaixa>>> ListarAsync(int idEmpresa, CancellationToken ct = default) => _api.GetAsync<List<EmpresaCaixa>>($"/empresa-caixa/listar/{idEmpresa}", ct, preferirAutomationKey: true);
    /// <summary>
    /// Posts the whole DTO; the Detalhes reply carries a message and a numeric status.
    /// </summary>
    public Task<ApiResult<Detalhes>> SalvarAsync(EmpresaCaixaSalvarDto dto, CancellationToken ct = default) => _api.PostAsync<EmpresaCaixaSalvarDto, Detalhes>("/empresa-caixa/salvar", dto, ct, preferirAutomationKey: true);
    public Task<ApiResult<Detalhes>> AtivarAsync(int idCaixa, CancellationToken ct = default) => _api.PostNoBodyAsync<Detalhes>($"/empresa-caixa/{idCaixa}/ativar", ct, preferirAutomationKey: true);
    public Task<ApiResult<Detalhes>> InativarAsync(int idCaixa, CancellationToken ct = default) => _api.PostNoBodyAsync<Detalhes>($"/empresa-caixa/{idCaixa}/inativar", ct, preferirAutomationKey: true);
}

/// <summary>
/// Request body for SalvarAsync; ints default to 0 and strings to empty when left unset.
/// </summary>
public class EmpresaCaixaSalvarDto
{
    public int Id { get; set; }
    public int IdEmpresa { get; set; }
    public string Codigo { get; set; } = string.Empty;
    public string Nome { get; set; } = string.Empty;
    public bool Ativo { get; set; }
    public bool UsaAutomation { get; set; }
    public int Ordem { get; set; }
}
