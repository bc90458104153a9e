using ZaldeLia.Entidades.Infra;
using ZaldeLia.Core.ViewModels.VersaoProdVM;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface;

public partial interface IVersaoProdNegocio
{
    Task<System.Collections.Generic.List<VersaoProd>> ListarAsync(string? pesquisar, string? canal, CancellationToken ct = default);
    Task<VersaoProd?> ObterAsync(int id, CancellationToken ct = default);

    /// <summary>
    /// Failures come back as ok false with a user-facing message instead of an exception. An Id of
    /// 0 in the view model creates a new record.
    /// </summary>
    Task<(bool ok, string msg)> SalvarAsync(VersaoProdEditVM vm, CancellationToken ct = default);
    Task<(bool ok, string msg)> ExcluirAsync(int id, CancellationToken ct = default);

    // Endpoint para o cliente
    /// <summary>
    /// The first tuple item tells whether an active version was found; the message explains when it
    /// was not.
    /// </summary>
    Task<(bool ok, VersaoProd? dados, string? erro)> ObterUltimaAtivaAsync(string nome, string canal, CancellationToken ct = default);
}
