/*
 * Online checkout slice of a partial interface: register and read orders, check coupon
 * availability, and normalize the cart. It also builds the cart summary and the finalize screen
 * from session data, confirms the order, and keeps the delivery fee current.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public partial interface IPedidoServiceNegocio
    {
        Task<(bool Sucesso, string Mensagem, ZaldeLia.Entidades.Pedido.Pedido Pedido)>
            RegistrarPedidoAsync(string slug, FinalizarPedidoViewModel viewModel);

        Task<PedidoDetalhadoViewModel> BuscarPedidoPorIdAsync(
            EmpresaContratante empresa,
            int id);

        Task<bool> TemCupomDisponivelAsync(int idEmpresa);
        Task<List<PedidoConfirmacaoViewModel>> NormalizarCarrinhoParaViewAsync(
       List<PedidoConfirmacaoViewModel> carrinho);
        /// <summary>
        /// Returns every figure of the cart summary in one tuple: items, payment, subtotal,
        /// optional surcharge, amount due, coupon discount and coupon delivery fee from the
        /// session, and an automatic promotion's name and value.
        /// </summary>
        Task<(
        List<PedidoConfirmacaoViewModel> carrinho,
        ModalPedidoPagamentoViewModel pagamento,
        decimal subTotal,
        decimal? surcharge,
        decimal totalAPagar,
        decimal? descontoCupomSessao,
        decimal? cupomTaxaDeliverySessao,
        (string? nome, decimal valor) autoPromo
    )> CarregarCarrinhoResumoAsync(
        string slug,
        int idEmpresa,
        List<PedidoConfirmacaoViewModel> carrinho,
        ModalPedidoEnderecoViewModel endereco,
        ModalPedidoPagamentoViewModel pagamento,
        PedidoCupomSessionViewModel cupomSess);

        /// <summary>
        /// Like the summary, but receives the whole EmpresaContratante. It also returns the
        /// FinalizarPedidoViewModel to post, the product and extras totals, the coupon discount,
        /// and the delivery fee with a flag to show it and its message.
        /// </summary>
        Task<(
          List<PedidoConfirmacaoViewModel> carrinho,
          ModalPedidoPagamentoViewModel pagamento,
          FinalizarPedidoViewModel pedido,
          decimal totalProdutos,
          decimal totalExtras,
          decimal descontoCupom,
          decimal totalAPagar,
          (decimal effDelivery, bool mostrarFrete, string msgFrete)
      )> PrepararFinalizarAsync(
          string slug,
          EmpresaContratante empresa,
          List<PedidoConfirmacaoViewModel> carrinho,
          ModalPedidoEnderecoViewModel endereco,
          ModalPedidoPagamentoViewModel pagamento,
          PedidoCupomSessionViewModel cupomSess);

        /// <summary>
        /// Takes the posted form together with every session piece (cart, address, payment, coupon
        /// and table number). Returns success, a message and the new order id.
        /// </summary>
        Task<(bool Sucesso, string Mensagem, int idPedido )> ConfirmarPedidoAsync(
        string slug,
        EmpresaContratante empresa,
        FinalizarPedidoViewModel pedidoPost,
        List<PedidoConfirmacaoViewModel> carrinhoSessao,
        ModalPedidoEnderecoViewModel enderecoSessao,
        ModalPedidoPagamentoViewModel pagamentoSessao,
        PedidoCupomSessionViewModel cupomSessao,
        string mesaNumeroSessao);

        /// <summary>
        /// Consolidado da taxa: GPS (mais barata) vs CEP (mais cara ou fallback).
        /// Retorna (effDelivery, pagamento atualizado).
        /// </summary>
        Task<(decimal? effDelivery, ModalPedidoPagamentoViewModel pagamento)>
            EnsureTaxUpToDateAsync(
                string slug,
                int idEmpresa,
                List<PedidoConfirmacaoViewModel> carrinho,
                ModalPedidoEnderecoViewModel endereco,
                ModalPedidoPagamentoViewModel pagamento,
                bool force,
                Func<string, string?> sessionGetString,
                Action<string, string> sessionSetString,
                Action<string> sessionRemove
            );


    }
}
