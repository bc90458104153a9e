/*
 * Declares storage of VersaoProd records. It offers a search with optional text and channel
 * filters, and lookups by id, by name and channel, or by name, channel and version. It also covers
 * save and delete.
 */
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IVersaoProdRepositorio
    {
        /// <summary>
        /// take defaults to 500.
        /// </summary>
        Task<List<VersaoProd>> ListarAsync(string? pesquisar, string? canal, int take = 500, CancellationToken ct = default);
        Task<VersaoProd?> ObterPorIdAsync(int id, CancellationToken ct = default);
        Task<VersaoProd?> ObterUltimaAtivaAsync(string nome, string canal, CancellationToken ct = default);
        Task<VersaoProd?> ObterPorChaveUnicaAsync(string nome, string canal, string versao, CancellationToken ct = default);

        Task<VersaoProd> SalvarAsync(VersaoProd entidade, CancellationToken ct = default);
        Task ExcluirAsync(int id, CancellationToken ct = default);
    }
}
