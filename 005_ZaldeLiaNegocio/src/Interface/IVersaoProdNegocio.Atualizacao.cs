/*
 * Declares version lookup by name and channel, and a comparison of local against server version
 * strings.
 */
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Negocio.Interface;

public partial interface IVersaoProdNegocio
{
    Task<VersaoProd?> ObterUltimaAsync(string nome, string canal, CancellationToken ct = default);

    bool IsNewer(string versaoLocal, string versaoServidor);
}
