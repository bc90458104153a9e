/*
 * Declares storage for orders. It covers status-driven queries and bulk status updates, item and
 * extra lookups, and dictionaries of products, extras and group names keyed by id. It also covers
 * a dashboard read, filtered search, CRUD with an explicit SaveChangesAsync, and lookups by
 * number. Manual addresses can be saved or matched, and a raw IQueryable is exposed.
 */
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Core.DTOs;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IPedidoRepositorio
    {
        Task<List<Pedido>> listarPedidosPorStatus(int status, int empresa);
        /// <summary>
        /// This overload takes order entities together with a start and end status. The next
        /// overload sets one status on a list of order ids.
        /// </summary>
        Task AtualizarStatusAsync(List<Pedido> dados, int statusInicial, int statusFinal, int empresa);
        Task<List<int>> BuscarDadosDiferenteDe(List<int> dados, int statusValidacao, int empresa);
        Task AtualizarStatusAsync(List<int> dados, int statusAtualizar, int empresa);
        /// <summary>
        /// Takes a status and a number of minutes and returns order ids, so callers then act on
        /// those ids, for example through the id-list overload above.
        /// </summary>
        Task<List<int>> BuscarDadosPorStatusMinuto(int statusValidacao, int qtdMin, int empresa);
        Task<List<PedidoItem>> listarItensIdPedido(int idPedido);
        Task<List<PedidoItemExtra>> listarItensExtrasIdPedido(int idPedidoItem);
        /// <summary>
        /// Returns an int, unlike the AtualizarStatusAsync overloads, which return nothing.
        /// </summary>
        Task<int> UpdateStatusProcessoAsync(Pedido objPedido, int empresa);
        Task<Dictionary<int, Produto>> BuscarProdutosComGrupoAsync(IEnumerable<int> idsProdutos);
        Task<Dictionary<int, Extra>> BuscarExtrasComGrupoAsync(IEnumerable<int> idsExtras);
        Task<Pedido> SalvarPedidoAsync(Pedido pedido);
        Task<Pedido?> BuscarPedidoComItensAsync(int idEmpresa, int idPedido);
        Task<DashboardDadosDTO> BuscarDadosDashboardAsync(int idEmpresa, string tipoConsulta);
        Task<IEnumerable<Pedido>> BuscarFiltradosAsync(int empresaId, string? pesquisar, int? status, DateTime? dataInicio, DateTime? dataFim);
        Task<Pedido?> ObterPorIdAsync(int empresaId, int id);
        Task AdicionarAsync(Pedido pedido);
        Task AtualizarAsync(Pedido pedido);
        /// <summary>
        /// Remover is synchronous and returns nothing, and SaveChangesAsync is the awaitable call
        /// that reports an int.
        /// </summary>
        void Remover(Pedido pedido);
        Task<int> SaveChangesAsync();
        Task<Pedido?> BuscarPorIdLeituraAsync(int id);
        Task<int> AtualizarStatusAutomationAsync(int idPedido, int novoStatus, int idUsuarioAlteracao);
        Task<Dictionary<int, string>> BuscarNomesGruposPorIdsAsync(int idEmpresa, IEnumerable<int> ids);
        Task<Pedido?> ObterPorNumeroAsync(int idEmpresa, long numeroPedido);
        Task<int> ContarPorStatusAsync(int idEmpresa, int status);
        Task<EnderecoManual> SalvarEnderecoManualAsync(EnderecoManual e);
        /// <summary>
        /// The lookup takes every address field plus latitude and longitude. All except the street
        /// line are nullable, so a search can have parts left empty.
        /// </summary>
        Task<EnderecoManual?> BuscarEnderecoManualIgualAsync(int idEmpresa, string endereco, string? numero, string? complemento, string? bairro, string? cidade, string? estado, string? cep, decimal? latitude, decimal? longitude);
        /// <summary>
        /// Returns a composable query for callers that need their own filtering or projection.
        /// </summary>
        IQueryable<Pedido> QueryPedidos();
    }
}
