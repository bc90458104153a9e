/*
 * Declares the contract for GrupoExtra records and their links. The upsert takes the allowed
 * tamanhos, the selected grupos and optional produtos. Reads, filtered listings and delete are
 * scoped by Usuario. Lookup is by codigoTerceiro, and export goes to ComplementoImportadoDTO. The
 * entity-level upsert and VincularGrupoAsync write without returning a message.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Negocio.Interface;

public interface IGrupoExtraNegocio
{
    // Upsert (Salvar ou Atualizar)
    Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(
        GrupoExtra GrupoExtraEntrada,
        Usuario usuario,
        List<int> tamanhosPermitidos,
        List<int> gruposSelecionados,
        List<GrupoExtraProdutoInputDTO>? produtosSelecionados = null
    );

    // Consultar GrupoExtra
    Task<(GrupoExtra GrupoExtra, bool sucesso, string msg)> ConsultarGrupoExtraAsync(
        Usuario usuario,
        int idGrupoExtra);

    // Buscar todos GrupoExtras
    Task<(List<GrupoExtra> listaGrupoExtra, bool sucesso, string msg)> BuscarTodosGrupoExtraAsync(Usuario usuario);

    /// <summary>
    /// Each filter defaults to null, so a call with only the usuario passes no consulta, status or
    /// id.
    /// </summary>
    Task<(List<GrupoExtra> listaGrupoExtra, bool sucesso, string msg)> BuscarTodosGrupoExtraFiltradoAsync(
     Usuario usuario,
     string? consulta = null,
     bool? status = null,
     int? idGrupoExtra = null);

    Task<(GrupoExtra? GrupoExtra, bool sucesso, string msg)> ObterGrupoExtraAsync(
     Usuario usuario,
     int id
     );

    Task<(bool sucesso, string msg)> ExcluirGrupoExtraAsync(
         Usuario usuario,
         int idGrupoExtra
     );

    Task<GrupoExtra?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro);

    /// <summary>
    /// Unlike SalvarOuAtualizarAsync, tamanhos and grupos are optional here, and the saved
    /// GrupoExtra is returned instead of a flag and message.
    /// </summary>
    Task<GrupoExtra> SalvarOuAtualizarEntityAsync(
        GrupoExtra entrada,
        Usuario usuario,
        List<int>? tamanhosSelecionados = null,
        List<int>? gruposSelecionados = null
    );

    Task VincularGrupoAsync(int idGrupoExtra, int idGrupo, Usuario usuario);
    
    Task<List<ComplementoImportadoDTO>> ExportarComplementosAsync(int idEmpresa);
}
