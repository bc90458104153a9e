using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface
{
    /// <summary>
    /// Service contract for confirming an order from session state and for recalculating its
    /// summary before confirmation.
    /// </summary>
    public partial interface IPedidoServiceNegocio
    {
        // Confirmar (POST Finalizar)
        Task<(bool Sucesso, string Mensagem, int IdPedido)> ConfirmarPedidoAsync(
            string slug,
            EmpresaContratante empresa,
            List<PedidoConfirmacaoViewModel>? carrinhoSessao,
            ModalPedidoEnderecoViewModel? enderecoSessao,
            ModalPedidoPagamentoViewModel? pagamentoSessao,
            string? mesaNumeroSessao,
            PedidoCupomSessionViewModel? cupomSessao,
            FinalizarPedidoViewModel? pedidoPost);
        (bool Ok, string Motivo) VerificarDisponibilidadeAtendimento(ZaldeLia.Entidades.Empresa.EmpresaContratante empresa, DateTime utcAgora);
        // Recalcular/Revalidar (preserva o mesmo comportamento do Controller)
        Task<(List<PedidoConfirmacaoViewModel> carrinho, ModalPedidoPagamentoViewModel pagamento, FinalizarPedidoViewModel pedidoPost,
              decimal subtotal, decimal frete, decimal desconto, decimal totalFinal, (decimal totalFinal, bool ok, string motivo) resultadoValidacao)>
        RecalcularEValidarConfirmacaoAsync(
            string slug,
            EmpresaContratante empresa,
            List<PedidoConfirmacaoViewModel>? carrinho,
            ModalPedidoPagamentoViewModel? pagamento,
            ModalPedidoEnderecoViewModel? endereco,
            PedidoCupomSessionViewModel? cupomSess);
    }
}
