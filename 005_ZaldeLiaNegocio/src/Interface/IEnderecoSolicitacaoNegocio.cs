/*
 * Lists, reads, approves and refuses EnderecoSolicitacao records, and each call is scoped by an
 * empresaCallerId. Approving and refusing also take the acting usuario id and return a success
 * flag with a message; refusing also requires a motivo.
 */
using ZaldeLia.Entidades.Rastreio;

namespace ZaldeLia.Negocio.Interface
{
    public interface IEnderecoSolicitacaoNegocio
    {
        /// <summary>
        /// Every filter other than the caller id is nullable.
        /// </summary>
        Task<List<EnderecoSolicitacao>> BuscarAsync(    
            int empresaCallerId,                       
            string? pesquisar,
            DateTime? dataInicio,
            DateTime? dataFim,
            EnderecoSolicitacaoStatus? status,
            EnderecoSolicitacaoTipo? tipo,
            CancellationToken ct = default
        );

        Task<EnderecoSolicitacao?> ObterPorIdAsync(
            long id, int empresaCallerId, bool asNoTracking = true, CancellationToken ct = default);
        
        Task<(bool sucesso, string msg)> AprovarAsync(
            long id, int empresaCallerId, int idUsuario, CancellationToken ct = default
        );

        Task<(bool sucesso, string msg)> RecusarAsync(
            long id, int empresaCallerId, int idUsuario, string motivo, CancellationToken ct = default
        );
    }
}
