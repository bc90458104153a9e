/*
 * Contract for the order manager screen: a paged listing filtered by optional number and local
 * date range, detail by order number, reprint and cancel actions, and a queue of reprint requests
 * that a register claims and then confirms.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Pedido;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPedidoGerenciadorNegocio
    {
        Task<PedidoGerenciadorListaResponse> ListarAsync(
            int idEmpresa,
            long? numero,
            DateTime? dataInicioLocal,
            DateTime? dataFimLocal,
            int pagina,
            int tamanhoPagina,
            CancellationToken ct);

        Task<PedidoGerenciadorDetalheDTO> ObterDetalheAsync(
            int idEmpresa,
            long numero,
            CancellationToken ct);

        Task<PedidoAcaoResponse> ReimprimirAsync(int idEmpresa, long numero, int idUsuario, string? automationInstance, CancellationToken ct);
        Task<PedidoAcaoResponse> CancelarAsync(int idEmpresa, long numero, int idUsuario, string? motivo, CancellationToken ct);

        /// <summary>
        /// Claimed reprints are acknowledged one by one through ConfirmarReimpressaoAsync. Each
        /// call passes the same register and instance, the request id, and either a success flag or
        /// an error text.
        /// </summary>
        Task<List<PedidoReimpressao>> ClaimReimpressoesAsync(int idEmpresa, string caixaId, string? automationInstance, int maximo, CancellationToken ct);
        Task<PedidoAcaoResponse> ConfirmarReimpressaoAsync(int idEmpresa, string caixaId, string? automationInstance, long id, bool sucesso, string? erro, CancellationToken ct);
    }
}
