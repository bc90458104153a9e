using ZaldeLia.Core.ViewModels.VersaoProdVM;
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Negocio.Interface;

public interface IVersaoProdNegocio
{
    Task<List<VersaoProd>> ListarAsync(string? pesquisar, string? canal, CancellationToken ct = default);
    Task<VersaoProd?> ObterAsync(int id, CancellationToken ct = default);

    Task<(bool ok, string msg)> SalvarAsync(VersaoProdEditVM vm, CancellationToken ct = default);
    Task<(bool ok, string msg)> ExcluirAsync(int id, CancellationToken ct = default);

    /// <summary>
    /// The first tuple item tells whether an active version was found; the message explains when it
    /// was not.
    /// </summary>
    Task<(bool, VersaoProd?, string msg)> ObterUltimaAtivaAsync(string nome, string canal, CancellationToken ct = default);

    /// <summary>
    /// Unlike ObterUltimaAtivaAsync, this does not look only at active versions.
    /// </summary>
    Task<VersaoProd?> ObterUltimaAsync(string nome, string canal, CancellationToken ct = default);

    /// <summary>
    /// True when the server version is newer than the local one, for update prompts.
    /// </summary>
    bool IsNewer(string versaoLocal, string versaoServidor);
}
