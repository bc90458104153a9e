/*
 * Declares storage for the contracting company and its settings. These are weekly service hours,
 * allowed CEPs and delivery fee rules, plus a company list and a lookup that may return null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IEmpresaRepositorio
    {
        Task<EmpresaContratante> BuscarPorIdAsync(int idEmpresa);
        Task<EmpresaContratante> SalvarEmpresaAsync(EmpresaContratante empresa);
        Task<AtendimentoSemanal> BuscarAtendimentoSemanalPorEmpresaAsync(int idEmpresa);
        Task<AtendimentoSemanal> SalvarAtendimentoSemanalAsync(AtendimentoSemanal entidade);
        Task<List<CepEmpresa>> BuscarTodosPermitidosAsync(int idEmpresa);
        /// <summary>
        /// Adding and removing a CEP report the outcome as a bool rather than throwing, so callers
        /// must check the result.
        /// </summary>
        Task<bool> AdicionarCepPermitidoAsync(int idEmpresa, string cep, int idUsuarioCriacao);
        Task<bool> RemoverCepPermitidoAsync(int idEmpresa, string cep);
        /// <summary>
        /// The predicate is an Expression tree, so an implementation can turn it into a query
        /// instead of running a compiled delegate.
        /// </summary>
        Task<bool> ExisteAsync(
         Expression<Func<CepEmpresa, bool>> predicate);
        Task InserirAsync(CepEmpresa entity);
        Task<TaxaEntregaRegra> SalvarTaxaEntregaRegraAsync(TaxaEntregaRegra regra);
        /// <summary>
        /// A rule matches on CEP, city, neighborhood and street together. ignoreId defaults to
        /// null, and when it is set it leaves that rule out, as when an existing rule is edited.
        /// </summary>
        Task<bool> ExisteRegraEnderecoAsync(int idEmpresa, string cep, string cidade, string bairro, string rua, int? ignoreId = null);
        Task<List<TaxaEntregaRegra>> BuscarTaxasEntregaPorEmpresaAsync(int idEmpresa);
        /// <summary>
        /// Takes the company id with the rule id, so a rule is addressed within its company.
        /// </summary>
        Task<bool> ExcluirTaxaEntregaAsync(int idEmpresa, int idRegra);
        Task<List<EmpresaContratante>> BuscarTodasEmpresaAsync();
        /// <summary>
        /// Returns null when no company matches, unlike BuscarPorIdAsync, whose return type is not
        /// nullable.
        /// </summary>
        Task<EmpresaContratante?> BuscarPorIdComEnderecoCacheAsync(int idEmpresa);
    }
}
