/*
 * Declares the storage used when importing catalog data. It builds lookups from an external code
 * to an id or entity for groups, products, extras, payment methods and sizes. It upserts each of
 * these within a company on behalf of a user id, and inserts group-division links.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IPedidoRepositorioImportacao
    {
        // Mapas por código (para resolver Ids)
        Task<Dictionary<string, int>> MapearGruposPorCodigoAsync(int idEmpresa);
        /// <summary>
        /// Unlike the group map, which yields only ids, these maps return whole entities, so an
        /// importer can read or change their fields.
        /// </summary>
        Task<Dictionary<string, Produto>> MapearProdutosPorCodigoAsync(int idEmpresa);
        Task<Dictionary<string, Extra>> MapearExtrasPorCodigoAsync(int idEmpresa);
        Task<Dictionary<string, FormaPagamento>> MapearFormasPorCodigoAsync(int idEmpresa);

        // Upserts
        Task UpsertProdutosAsync(
            int idEmpresa,
            int userId,
            IEnumerable<Produto> produtosNovosOuAtualizados);

        Task UpsertExtrasAsync(
            int idEmpresa,
            int userId,
            IEnumerable<Extra> extrasNovosOuAtualizados);

        Task UpsertFormasPagamentoAsync(
            int idEmpresa,
            int userId,
            IEnumerable<FormaPagamento> formas);

        // Relação Grupo ⇄ Divisões
        Task InserirGrupoDivisoesAsync(
            IEnumerable<GrupoDivisao> relacoes);

        /// <summary>
        /// Sizes map to an int id like groups, and UpsertTamanhosAsync follows the same company and
        /// user id pattern as the other upserts.
        /// </summary>
        Task<Dictionary<string, int>> MapearTamanhosPorCodigoAsync(int idEmpresa);
        Task UpsertTamanhosAsync(int idEmpresa, int userId, IEnumerable<Tamanho> itens);

        // Vínculo Grupo ⇄ Tamanho
        Task UpsertGrupoTamanhosAsync(int idEmpresa, int userId, IEnumerable<GrupoTamanho> itens);

        // Preço do Produto por Tamanho
        Task UpsertProdutoTamanhosAsync(int idEmpresa, int userId, IEnumerable<ProdutoTamanho> itens);

    }
}
