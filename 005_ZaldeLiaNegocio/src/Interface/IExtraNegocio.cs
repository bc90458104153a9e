/*
 * Declares the contract for Extra records: admin CRUD scoped by Usuario, lookup and entity-level
 * upsert by codigoTerceiro, and limit checks that take a local date and the current cart. Listings
 * and reads report through a success tuple, while the entity-level methods return the Extra
 * itself.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Negocio.Interface;

public interface IExtraNegocio
{
    Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(Extra ExtraEntrada, Usuario usuario);
    Task<(Extra extra, bool sucesso, string msg)> ConsultarExtraAsync(Usuario usuario, int idExtra);
    Task<(List<Extra> lista, bool sucesso, string msg)> BuscarTodosExtraAsync(Usuario usuario);
    Task<(List<Extra> lista, bool sucesso, string msg)> BuscarTodosExtraFiltradoAsync(Usuario usuario, string? consulta = null, bool? status = null, int? idExtra = null);
    Task<(Extra? extra, bool sucesso, string msg)> ObterExtraAsync(Usuario usuario, int id);
    Task<(bool sucesso, string msg)> ExcluirExtraAsync(Usuario usuario, int idExtra);
    Task<Extra?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro);
    Task<Extra> SalvarOuAtualizarEntityAsync(Extra entrada, Usuario usuario);
    /// <summary>
    /// Returns a HashSet of extra ids, computed from the given ids, the empresa, a local date and
    /// the cart already built.
    /// </summary>
    Task<HashSet<int>> ListarExtrasIndisponiveisAsync(
    IEnumerable<int> idsExtras,
    int idEmpresa,
    DateTime dataLocal,
    IReadOnlyList<PedidoConfirmacaoViewModel> carrinhoAtual,
    CancellationToken ct = default);
    Task<(bool ok, string mensagem, int limite)> VerificarLimiteExtraAsync(
    int idExtra, int qtdPretendida, int idEmpresa, DateTime dataLocal,
    IReadOnlyList<PedidoConfirmacaoViewModel> carrinhoAtual,
    CancellationToken ct = default);
}
