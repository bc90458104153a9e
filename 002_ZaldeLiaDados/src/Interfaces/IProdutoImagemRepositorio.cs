/*
 * Stores product images: list, main image, lookup by id, save and delete by image id.
 */
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IProdutoImagemRepositorio
    {
        Task<List<ProdutoImagem>> ListarPorProdutoAsync(int idProduto);
        Task<ProdutoImagem> BuscarPrincipalPorProdutoAsync(int idProduto);
        Task<ProdutoImagem> BuscarPorIdAsync(int id);
        Task<ProdutoImagem> SalvarAsync(ProdutoImagem imagem);
        Task ExcluirAsync(int id);
    }
}
