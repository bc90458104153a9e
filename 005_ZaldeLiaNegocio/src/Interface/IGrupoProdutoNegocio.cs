/*
 * Declares the contract for Grupo records and their Produto items: admin upsert with selected
 * tamanhos, and reads and listings of grupos with images. Photo upload and delete both need
 * webRootPath. It also covers batch import of grupos and produtos, export, code lookups and grupo
 * promotion through GrupoPromocaoViewModel. Most results come back as tuples with a success flag
 * and message, while code lookups and exports return plain lists or entities.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Http;

namespace ZaldeLia.Negocio.Interface;

public interface IGrupoProdutoNegocio
{
    // Upsert (Salvar ou Atualizar)
    Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(
            Grupo grupo,
            Usuario usuario,
            List<int> tamanhosSelecionados
        );

    // Consultar grupo
    Task<(Grupo grupo, bool sucesso, string msg)> ConsultarGrupoAsync(Usuario usuario, int idGrupo);

    // Buscar todos grupos que possuem imagem
    Task<(List<Grupo> listaGrupo, bool sucesso, string msg)> BuscarTodosGruposComImagemAsync(Usuario usuario);

    Task<(List<Grupo> listaGrupo, bool sucesso, string msg)> BuscarTodosGruposComImagemFiltradoAsync(
        Usuario usuario,
        string? consulta = null,
        bool? status = null);

    Task<(List<Grupo> listaGrupo, bool sucesso, string msg)> BuscarTodosGrupoComImagemPorEmpresaAsync(EmpresaContratante empresa);
    Task<(Grupo? grupo, bool sucesso, string msg)> ObterGrupoAsync(
     Usuario usuario,
     int id
     );

    Task<(bool sucesso, string msg)> SalvarFotoGrupoAsync(Usuario usuario, IFormFile fotoGrupo, int idGrupo, string webRootPath);

    /// <summary>
    /// Delete also needs webRootPath, as photo upload does.
    /// </summary>
    Task<(bool sucesso, string msg)> ExcluirGrupoAsync(
    Usuario usuario,
    int idGrupo, string webRootPath);

    // -------- IMPORTAÇÃO DE GRUPOS E PRODUTOS --------

    Task<(bool sucesso, string msg)> ImportarGruposEProdutosAsync(
        List<Grupo> grupos,
        List<Produto> produtos,
        Usuario usuario);

    Task<(bool sucesso, string msg)> SalvarGruposListaAsync(
        List<Grupo> grupos,
        Usuario usuario);

    Task<List<string>> BuscarCodigosProdutoExistentes(int idEmpresa);
    /// <summary>
    /// Returns a List directly rather than a Task, unlike the produto version above it.
    /// </summary>
    List<string> BuscarCodigosGrupoExistentes(int idEmpresa);

    // -------- EXPORTAÇÃO DE GRUPOS E PRODUTOS --------
    Task<List<GrupoImportadoDTO>> ExportarGruposAsync(int idEmpresa);
    Task<Produto?> BuscarProdutoPorCodigoAsync(int idEmpresa, string codigoTerceiro);
    /// <summary>
    /// This method and the next both take a code string and can return several Produto, whereas
    /// BuscarProdutoPorCodigoAsync returns a single nullable Produto.
    /// </summary>
    Task<IEnumerable<Produto>> BuscarProdutosPorPrefixoCodigoAsync(int idEmpresa, string prefixo);
    Task<IEnumerable<Produto>> BuscarProdutosPorBaseCodigoAsync(int idEmpresa, string codigoBase);

    Task<(Grupo? grupo, bool sucesso, string msg)> ObterGrupoComPromocaoAsync(Usuario usuario, int idGrupo);
    Task<(bool sucesso, string msg)> SalvarPromocaoGrupoAsync(Usuario usuario, GrupoPromocaoViewModel vm);

    Task<(List<Grupo> lista, bool sucesso, string msg)> BuscarTodosGruposAsync(int idEmpresa);
    Task<List<Produto>> BuscarProdutosComGrupoAsync(int idEmpresa);
}
