/*
 * Declares size data access: per-company lookups and filtered lists, save and delete, links
 * between sizes and divisions, bulk upserts, and row listings per company.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;


namespace ZaldeLia.Dados.Interfaces;
public interface ITamanhoRepositorio
{
    Task<Tamanho> BuscarPorIdAsync(int id, int idEmpresa);
    Task<List<Tamanho>> BuscarTodosAsync(int idEmpresa);
    Task<List<Tamanho>> BuscarTodosFiltradoAsync(int idEmpresa, string? nome = null, bool? status = null);
    Task SalvarAsync(Tamanho entidade);
    /// <summary>
    /// Takes only the size id with no company id, unlike BuscarPorIdAsync and
    /// InativarTodosPorTamanhoAsync.
    /// </summary>
    Task ExcluirAsync(int id);
    Task<List<int>> BuscarIdsDivisoesPorTamanhoAsync(int idTamanho);
    Task InativarTodosPorTamanhoAsync(int idTamanho, int idEmpresa);
    /// <summary>
    /// Takes a Usuario rather than a company id, unlike the inactivation call above it.
    /// </summary>
    Task AdicionarOuAtivarAsync(int idTamanho, int idDivisao, Usuario usuario);
    Task<List<Divisao>> BuscarDivisoesPorTamanhoAsync(int idTamanho);

    // upserts
    Task UpsertTamanhosAsync(IEnumerable<Tamanho> itens);
    Task UpsertGrupoTamanhosAsync(IEnumerable<GrupoTamanho> itens);
    Task UpsertProdutoTamanhosAsync(IEnumerable<ProdutoTamanho> itens);

    // listagens
    Task<List<TamanhoRow>> ListarTamanhosAsync(int idEmpresa);
    Task<List<GrupoTamanhoRow>> ListarGrupoTamanhosAsync(int idEmpresa);
    Task<List<ProdutoTamanhoRow>> ListarProdutoTamanhosAsync(int idEmpresa);
}
