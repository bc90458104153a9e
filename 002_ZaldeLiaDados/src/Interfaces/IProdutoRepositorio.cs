/*
 * Declares asynchronous product data access. It covers saving products, lookups by id or by user,
 * and duplicate SKU and barcode checks. It also covers filtered listings with images, deletion,
 * export to DTOs and sold-quantity sums. Most calls are scoped by a company id or a Usuario.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces;

public interface IProdutoRepositorio
{
    Task<Produto> SalvarProdutoAsync(Produto produto);
    Task<Produto> BuscarPorIdAsync(int id, int idEmpresa);
    /// <summary>
    /// The id to skip defaults to 0 when omitted, and ExisteCodigoBarrasAsync takes the same
    /// optional parameter.
    /// </summary>
    Task<bool> ExisteSkuAsync(int idEmpresa, string sku, int idProdutoIgnorar = 0);
    Task<bool> ExisteCodigoBarrasAsync(int idEmpresa, string codigoBarras, int idProdutoIgnorar = 0);
    Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int id);
    Task<Produto> ConsultaProdutoAsync(Usuario usuario, int idProduto);
    Task<List<Produto>> BuscarTodosProdutoComImagemAsync(Usuario usuario);

    Task<List<Produto>> BuscarTodosProdutoComImagemFiltradoAsync(
        Usuario usuario,
        string? consulta,
        bool? status,
        int? idGrupo);

    /// <summary>
    /// Deletion takes the web root path as well as the product id, so callers must supply it.
    /// </summary>
    Task ExcluirProdutoAsync(int idProduto, string webRootPath);
    Task<List<ProdutoImportadoDTO>> ExportarProdutosAsync(int idEmpresa);
    Task<int> SomarQuantidadeVendidaDiaAsync(int idProduto, int idEmpresa, DateTime data);
    Task<int> SomarQuantidadeVendidaTotalAsync(int idProduto, int idEmpresa);
    Task<List<Produto>> BuscarProdutosDaEmpresaAsync(int idEmpresa);
    /// <summary>
    /// Unlike ConsultaProdutoAsync, this result is nullable.
    /// </summary>
    Task<Produto?> ObterProdutoComPromocaoAsync(Usuario usuario, int idProduto);
    Task SaveChangesAsync();
}
