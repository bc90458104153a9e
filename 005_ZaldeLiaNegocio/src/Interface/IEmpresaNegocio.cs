/*
 * Declares the contract for EmpresaContratante data: slug lookup and upsert, logo upload, the
 * weekly atendimento schedule, permitted CEPs, TaxaEntregaRegra rules and the time zone id. Some
 * methods resolve the empresa from a Usuario and others take an idEmpresa directly, so callers
 * pick the one that matches what they hold.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Http;

namespace ZaldeLia.Negocio.Interface;

public interface IEmpresaNegocio
{
    /// <summary>
    /// The result is nullable, so a slug can yield null, unlike BuscarEmpresaSlugPorUsuarioAsync,
    /// whose result type is non-nullable.
    /// </summary>
    Task<EmpresaSlug?> BuscarEmpresaPorSlugAsync(string slug);
    Task<EmpresaSlug> BuscarEmpresaSlugPorUsuarioAsync(Usuario usuario);
    Task<(bool sucesso, string mensagem)> SalvarLogoEmpresaAsync(Usuario usuario, IFormFile logoFile, string webRootPath);
    Task SalvarOuAtualizarSlugAsync(int idEmpresa, string slug);
    Task<EmpresaContratante> BuscarEmpresaPorUsuarioAsync(Usuario usuario);
    Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(EmpresaContratante empresaEntrada, Usuario usuario);
    Task<AtendimentoSemanalViewModel> BuscarAtendimentoSemanalPorEmpresaAsync(int idEmpresa);
    Task<(bool sucesso, string msg)> SalvarAtendimentoSemanalAsync(AtendimentoSemanalViewModel model, EmpresaContratante empresa);
    Task<List<CepEmpresa>> BuscarTodosPermitidosAsync(int idEmpresa);
    Task<bool> AdicionarCepPermitidoAsync(int idEmpresa, string cep, int idUsuarioCriacao);
    Task<bool> RemoverCepPermitidoAsync(int idEmpresa, string cep);
    /// <summary>
    /// Takes a whole CepEmpresa, while AdicionarCepPermitidoAsync takes its pieces separately; both
    /// report only a bool.
    /// </summary>
    Task<bool> AdicionarCepEmpresaAsync(CepEmpresa novoCep);
    Task<bool> SalvarTaxaEntregaRegraAsync(TaxaEntregaRegra regra);
    Task<List<TaxaEntregaRegra>> BuscarTaxasEntregaPorEmpresaAsync(int idEmpresa);
    Task<bool> ExcluirTaxaEntregaAsync(int idEmpresa, int idRegra);
    Task<List<EmpresaContratante>> BuscarTodasEmpresaAsync();
    Task<EmpresaContratante?> BuscarPorIdComEnderecoCacheAsync(int idEmpresa);
    Task<EmpresaContratante?> BuscarPorIdAsync(int id);
    Task<string> BuscarTimeZoneIdEmpresaAsync(int idEmpresa);
}
