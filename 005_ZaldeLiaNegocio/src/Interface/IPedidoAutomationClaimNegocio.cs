/*
 * Contract through which an automation instance claims a register's pending orders, then confirms
 * receipt, confirms processing or renews each claim by its id, and reconciles orders reported as
 * processed.
 */
using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Entidades.Pedido;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IPedidoAutomationClaimNegocio
    {
        Task<List<PedidoAutomationClaim>> ObterEClaimarPedidosAsync(int idEmpresa, string caixaId, string instanciaAutomationId, CancellationToken ct);

        Task<(bool ok, string mensagem, PedidoAutomationClaim claim)> ConfirmarRecebimentoAsync(string claimId, int idEmpresa, string instanciaAutomationId, CancellationToken ct);

        Task<(bool ok, string mensagem, PedidoAutomationClaim claim)> ConfirmarProcessamentoAsync(string claimId, int idEmpresa, string instanciaAutomationId, CancellationToken ct);
        /// <summary>
        /// Renewal has the same result shape as the two confirmations: an ok flag, a message and
        /// the affected claim.
        /// </summary>
        Task<(bool ok, string mensagem, PedidoAutomationClaim claim)> RenovarAsync(string claimId, int idEmpresa, string instanciaAutomationId, CancellationToken ct);

        Task<ReconciliarPedidoProcessadoResponse> ReconciliarProcessadoAsync(int idEmpresa, ReconciliarPedidoProcessadoDTO dto, CancellationToken ct);
    }
}
