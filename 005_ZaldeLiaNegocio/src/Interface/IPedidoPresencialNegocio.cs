using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    /// <summary>
    /// In-person ordering for waiters and the cash register: catalog, search, item validation and
    /// order creation.
    /// </summary>
    public interface IPedidoPresencialNegocio
    {
        Task<CatalogoPresencialDTO> ObterCatalogoAsync(
            Usuario usuario,
            CancellationToken ct = default);

        /// <summary>
        /// Lista plana de produtos simples (sem montagem) do cardápio da caixa.
        /// Alimenta a aba "Cardápio" da UI de Montagem de Caixa (CAIXA_CARDAPIO_ITEM).
        /// </summary>
        Task<List<CaixaCardapioItemDTO>> ObterCardapioCaixaAsync(
            Usuario usuario,
            CancellationToken ct = default);

        /// <summary>
        /// Monta o corpo de um grupo montável curado para presencial. Lista APENAS os
        /// produtos da junção <c>GRUPO_MONTAVEIS</c> (nunca toda a categoria), com o
        /// preço de vitrine já aplicado pelo tamanho solicitado (ou o default da junção).
        /// Alimenta a montagem meio-a-meio de pizza do presencial.
        /// Devolve null se o grupo não existe ou está inativo na empresa.
        /// </summary>
        Task<CaixaGrupoMontagemDTO?> ObterMontagemGrupoCaixaAsync(
            Usuario usuario,
            int idGrupo,
            int? idTamanho = null,
            CancellationToken ct = default);

        /// <summary>
        /// Search by free text over products available to the user's company.
        /// </summary>
        Task<List<ProdutoBuscaPresencialDTO>> BuscarProdutosAsync(
            Usuario usuario,
            string termo,
            CancellationToken ct = default);

        /// <summary>
        /// Returns null when the product cannot be loaded for that user.
        /// </summary>
        Task<ProdutoPresencialDTO?> ObterProdutoAsync(
            Usuario usuario,
            int id,
            CancellationToken ct = default);

        Task<List<CategoriaPresencialDTO>> ListarCategoriasAsync(
            Usuario usuario,
            CancellationToken ct = default);

        Task<List<ProdutoBuscaPresencialDTO>> BuscarProdutosCategoriaAsync(
            Usuario usuario,
            int idGrupo,
            CancellationToken ct = default);

        /// <summary>
        /// Waiter and register orders share the same input DTO but are created through separate
        /// entry points.
        /// </summary>
        Task<CriarPedidoPresencialResultado> CriarPedidoGarcomAsync(
            Usuario usuario,
            CriarPedidoPresencialDTO dto,
            CancellationToken ct = default);

        Task<CriarPedidoPresencialResultado> CriarPedidoCaixaAsync(
            Usuario usuario,
            CriarPedidoPresencialDTO dto,
            CancellationToken ct = default);

        /// <summary>
        /// Validates register items before order creation, returning the first error text when ok
        /// is false.
        /// </summary>
        Task<(bool ok, string erro)> ValidarItensCaixaAsync(
            Usuario usuario,
            IReadOnlyCollection<PedidoPresencialItemDTO> itens,
            CancellationToken ct = default);
    }
}
