/*
 * Declares storage of delivery fee rules: lookup by id, a save that returns the rule, listing per
 * company, removal by company and type, batch save-or-update, and kilometre band rows.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interfaces;

public interface ITaxaEntregaRegraRepositorio
{
    Task<TaxaEntregaRegra?> BuscarPorIdAsync(int id);

    Task<TaxaEntregaRegra> SalvarAsync(TaxaEntregaRegra regra);

    Task<List<TaxaEntregaRegra>> ListarPorEmpresaAsync(
        int idEmpresa,
        bool? apenasAtivas = null,
        TipoRegraEntrega? tipo = null);

    Task RemoverPorEmpresaETipoAsync(int idEmpresa, TipoRegraEntrega tipo);

    Task SalvarOuAtualizarEmLoteAsync(IEnumerable<TaxaEntregaRegra> regras);

    Task<List<TaxaEntregaKmRow>> ListarFaixasKmAsync(int idEmpresa);
}
