/*
 * Declares size (Tamanho) operations for a logged-in Usuario. Single-item save, fetch, filtered
 * list and delete report their outcome as an ok flag plus a message. An edit flow is built on
 * TamanhoDivisaoViewModel, and bulk list saves cover sizes, size groups and product sizes. The
 * three export methods take only a company id and return import-shaped DTO lists without the
 * ok/msg tuple.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface;

public interface ITamanhoNegocio
{
    Task<(bool ok, string msg)> SalvarOuAtualizarAsync(ZaldeLia.Entidades.Produto.Tamanho entrada, Usuario usuario);
    Task<(ZaldeLia.Entidades.Produto.Tamanho? item, bool ok, string msg)> ObterTamanhoAsync(Usuario usuario, int id);
    Task<(List<ZaldeLia.Entidades.Produto.Tamanho>, bool ok, string msg)> BuscarTodosTamanhosAsync(Usuario usuario);
    /// <summary>
    /// consulta and status both default to null, so either filter can be left unset.
    /// </summary>
    Task<(List<ZaldeLia.Entidades.Produto.Tamanho>, bool ok, string msg)> BuscarTodosFiltradoAsync(Usuario usuario, string? consulta = null, bool? status = null);
    Task<(bool ok, string msg)> ExcluirTamanhoAsync(Usuario usuario, int idTamanho);

    // fluxo principal: tela de edição Tamanho + Divisão
    Task<TamanhoDivisaoViewModel?> MontarTamanhoDivisaoViewModelAsync(Usuario usuario, int idTamanho, int? idTipoUso = null);
    /// <summary>
    /// Needs both idTipoUso and idTamanho, whereas the view-model builder above treats idTipoUso as
    /// optional, and it returns null when nothing is built.
    /// </summary>
    Task<DivisaoViewModel?> BuscarDivisoesPorTipoUsoAsync(Usuario usuario, int idTipoUso, int idTamanho);
    Task<(bool ok, string msg)> SalvarDivisoesTamanhoAsync(Usuario usuario, TamanhoDivisaoViewModel model);

    // integração com produto
    Task<(bool ok, string msg)> SalvarProdutoTamanhosListaAsync(IEnumerable<ZaldeLia.Entidades.Produto.ProdutoTamanho> itens, Usuario usuario);

    // listas para produto
    Task<(bool ok, string msg)> SalvarTamanhosListaAsync(IEnumerable<ZaldeLia.Entidades.Produto.Tamanho> itens, Usuario usuario);
    Task<(bool ok, string msg)> SalvarGrupoTamanhosListaAsync(IEnumerable<ZaldeLia.Entidades.Produto.GrupoTamanho> itens, Usuario usuario);

    Task<List<TamanhoImportadoDTO>> ExportarTamanhosAsync(int idEmpresa);
    Task<List<GrupoTamanhoImportadoDTO>> ExportarGrupoTamanhosAsync(int idEmpresa);
    Task<List<ProdutoTamanhoImportadoDTO>> ExportarProdutoTamanhosAsync(int idEmpresa);
}
