/*
 * Declares storage for product groups and their products. It covers single saves and lookups,
 * batch saves, a separate SaveChangesAsync, and sets of existing codes for importing. It also
 * covers export to GrupoImportadoDTO, product lookups by code, prefix or base code, and a group
 * lookup that carries its promotion.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IGrupoProdutoRepositorio
    {
        Task<Grupo> SalvarGrupoAsync(Grupo grupo);
        Task<Grupo> BuscarPorIdComTamanhosAsync(int id);
        Task<Grupo> BuscarPorIdAsync(int id);
        Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int id);
        Task<Grupo> ConsultaGrupoAsync(Usuario usuario, int idGrupo);
        Task<List<Grupo>> BuscarTodosGruposComImagemAsync(Usuario usuario);
        Task<List<Grupo>> BuscarTodosGruposComImagemFiltradoAsync(Usuario usuario, string consulta, bool? status);
        Task<List<Grupo>> BuscarTodosGruposComImagemPorEmpresaAsync(EmpresaContratante empresa);
        Task ExcluirGrupoAsync(int idGrupo);

        /// <summary>
        /// This overload takes new and changed groups as two separate lists, and the next overload
        /// takes a single list.
        /// </summary>
        Task SalvarGruposEmLoteAsync(List<Grupo> novos, List<Grupo> atualizar);
        Task SalvarGruposEmLoteAsync(List<Grupo> grupos);
        Task SalvarProdutosEmLoteAsync(List<Produto> produtos);
        Task SaveChangesAsync();

        Task<List<string>> BuscarCodigosProdutoExistentes(int idEmpresa);
        /// <summary>
        /// The only synchronous member in this interface, so it blocks the caller while it runs.
        /// </summary>
        List<string> BuscarCodigosGrupoExistentes(int idEmpresa);
        Task<List<GrupoImportadoDTO>> ExportarGruposAsync(int idEmpresa);
        Task<Produto?> BuscarProdutoPorCodigoAsync(int idEmpresa, string codigoTerceiro);
        Task ExcluirProdutosPorGrupoAsync(int idGrupo, int idUsuario);
        Task<IEnumerable<Produto>> BuscarProdutosPorPrefixoCodigoAsync(int idEmpresa, string prefixo);
        Task<IEnumerable<Produto>> BuscarProdutosPorBaseCodigoAsync(int idEmpresa, string codigoBase);
        Task<Grupo?> ObterGrupoComPromocaoAsync(Usuario usuario, int idGrupo);
        /// <summary>
        /// incluirExcluidos defaults to true here as well.
        /// </summary>
        Task<List<Grupo>> BuscarPorCodigosAsync(int idEmpresa, IEnumerable<string> codigos, bool incluirExcluidos = true);
        /// <summary>
        /// Failure comes back through the Sucesso flag and MensagemErro rather than an exception,
        /// so callers must check Sucesso before using Grupos.
        /// </summary>
        Task<(List<Grupo> Grupos, bool Sucesso, string MensagemErro)> BuscarGrupoPorIdEmpresaAsync(int idEmpresa);
        Task<List<Produto>> BuscarProdutosComGrupoAsync(int idEmpresa);
    }

}
