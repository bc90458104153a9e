/*
 * Turns the checkout session state (cart, address, payment, table number, coupon) into a
 * registered order, and separately recomputes the confirmation screen's totals and validation
 * without saving anything. ConfirmarPedidoAsync normalizes the cart and syncs the service type
 * into the payment. It then checks opening hours, contact, address, payment, change and per-flavor
 * sales limits, resolves the table, and computes the delivery fee, coupon discount and
 * payment-method fee. Finally it hands the assembled FinalizarPedidoViewModel to
 * RegistrarPedidoAsync. RecalcularEValidarConfirmacaoAsync repeats the cart normalization, coupon
 * and fee arithmetic but reuses the delivery fee already stored instead of calling the freight
 * service. Both methods write their results back into the payment object they work on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using ZaldeLia.Core.Helpers;
using ZaldeLia.Core.Helpers.Mesa;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Negocio.Interface;
using Microsoft.Extensions.Logging;

namespace ZaldeLia.Negocio.Servicos
{
    public partial class PedidoServiceNegocio : IPedidoServiceNegocio
    {
        /// <summary>
        /// Returns (Sucesso, Mensagem, IdPedido); IdPedido is 0 on every failure path, and a
        /// validation failure returns at the first rule broken, before anything is registered.
        /// </summary>
        public async Task<(bool Sucesso, string Mensagem, int IdPedido)> ConfirmarPedidoAsync(
            string slug,
            EmpresaContratante empresa,
            List<PedidoConfirmacaoViewModel>? carrinhoSessao,
            ModalPedidoEnderecoViewModel? enderecoSessao,
            ModalPedidoPagamentoViewModel? pagamentoSessao,
            string? mesaNumeroSessao,
            PedidoCupomSessionViewModel? cupomSessao,
            FinalizarPedidoViewModel? pedidoPost)
        {
            // The whole flow is wrapped so that any exception, including one thrown from the async
            // services, becomes a logged failure tuple instead of propagating to the caller.
            try
            {
                // 1) Carrinho da sessão (normalizado)
                carrinhoSessao ??= new List<PedidoConfirmacaoViewModel>();
                // The cart is normalized in place, so the same list instance is what later sums,
                // limit checks and the saved order see.
                NormalizarCarrinhoParaView(carrinhoSessao);

                // 2) Sessão: endereço/pagamento
                if (enderecoSessao != null && string.IsNullOrWhiteSpace(enderecoSessao.Mesa) && !string.IsNullOrWhiteSpace(mesaNumeroSessao))
                    enderecoSessao.Mesa = mesaNumeroSessao;

                // 3) POST reconstruído (model sujo)
                var pedidoPostLocal = pedidoPost ?? new FinalizarPedidoViewModel();
                // The incoming post is reused when present, but slug, items, address and payment
                // are always overwritten with session data, so posted values for these fields are
                // ignored.
                pedidoPostLocal.Slug = slug;
                pedidoPostLocal.Itens = carrinhoSessao;
                pedidoPostLocal.Endereco = enderecoSessao;
                pedidoPostLocal.Pagamento = pagamentoSessao;

                // 4) Normaliza tipo de atendimento
                var tipo = enderecoSessao?.TipoAtendimento ?? TipoAtendimento.Pickup;
                // With no address in session the order is treated as pickup.
                pedidoPostLocal.TipoAtendimento = tipo;

                // ✅ Sincroniza EntregaOuRetirada (evita regras indevidas no pagamento/taxas)
                if (pagamentoSessao != null)
                {
                    // Example: TableService gives "consumo_local"; any type other than Delivery or
                    // TableService, including the Pickup default, gives "retirada".
                    pagamentoSessao.EntregaOuRetirada =
                        tipo == TipoAtendimento.Delivery ? "entrega" :
                        tipo == TipoAtendimento.TableService ? "consumo_local" :
                        "retirada";
                }

                // 5) Disponibilidade
                var nowUtc = DateTime.UtcNow;
                // Opening hours are checked against the current UTC time before any contact,
                // payment or stock validation.
                var disp = VerificarDisponibilidadeAtendimento(empresa, nowUtc);
                if (!disp.Ok)
                {
                    // Falls back to a generic closed message when the availability check gives no
                    // reason.
                    return (false, disp.Motivo ?? "Estamos fechados no momento.", 0);
                }

                // 6) Blindagem (agora compatível com Table/Delivery/Retirada)
                if (enderecoSessao?.TipoAtendimento == TipoAtendimento.Delivery)
                {
                    // Delivery needs both contact data and a complete address; every other service
                    // type needs contact data only.
                    if (!ContatoBasicoOk(enderecoSessao))
                        return (false, "Informe seu nome e um telefone válido antes de finalizar.", 0);

                    if (!EnderecoEntregaCompleto(enderecoSessao))
                        return (false, "Endereço de entrega incompleto ou não verificado.", 0);
                }
                else
                {
                    if (!ContatoBasicoOk(enderecoSessao))
                        return (false, "Informe seu nome e um telefone válido antes de finalizar.", 0);
                }

                // After this guard pagamentoSessao is known to be non-null, which the later
                // unconditional writes to it rely on.
                if (pagamentoSessao == null || pagamentoSessao.FormaPagamentoValida == false)
                {
                    // Uses the payment model's own error text when it has one.
                    var msg = pagamentoSessao?.ObterErroFormaPagamento() ?? "Selecione uma forma de pagamento.";
                    return (false, msg, 0);
                }

                // Troco (se marcou "Quero Troco" mas veio sem valor ou inválido => bloqueia)
                if (pagamentoSessao.SolicitaTroco && (!pagamentoSessao.ValorTroco.HasValue || pagamentoSessao.ValorTroco.GetValueOrDefault() <= 0))
                    return (false, "Você marcou 'Quero Troco', mas não informou um valor válido.", 0);

                // 7) Estoque/limite
                var agoraEmpresa = RelogioEmpresa.DeUtc(empresa.TimeZoneId, DateTime.UtcNow);

                // Loops over each cart line and then over each of its flavors.
                foreach (var pedidoRequest in carrinhoSessao)
                {
                    // A line without flavors is skipped by treating its flavors as an empty list.
                    var sabores = pedidoRequest.Sabores ?? new List<ItemPedidoResumoViewModel>();

                    foreach (var sabor in sabores)
                    {
                        // Each flavor is checked separately, and the whole cart is passed along
                        // with it. The first flavor that cannot be sold stops the order with its
                        // name and the service's reason.
                        var limite = await _produtoNegocio.VerificarLimiteProdutoAsync(
                            sabor.Id, 0, empresa.Id, agoraEmpresa, carrinhoSessao);

                        if (!limite.PodeVender)
                            return (false, $"O produto \"{sabor.Nome}\" atingiu seu limite de vendas. {limite.Motivo}", 0);
                    }
                }

                // ========= MESA (safe) =========
                int? idMesaDb = null;

                // A table is looked up only for TableService; for every other type IdMesa ends up
                // null.
                if (tipo == TipoAtendimento.TableService && enderecoSessao != null)
                {
                    var mesaStr = (enderecoSessao.Mesa ?? "").Trim();

                    if (!string.IsNullOrWhiteSpace(mesaStr))
                    {
                        int numeroMesa = 0;

                        // Aceita número puro ou extrai apenas os dígitos
                        if (!int.TryParse(mesaStr, out numeroMesa))
                        {
                            var digits = Regex.Replace(mesaStr, @"\D", "");
                            int.TryParse(digits, out numeroMesa);
                        }

                        if (numeroMesa > 0)
                        {
                            // The number is matched against the company's active tables only; an
                            // unknown or inactive number leaves idMesaDb null without failing the
                            // order.
                            var mesasAtivas = await _mesaNegocio.BuscarAtivasPorEmpresaAsync(empresa.Id);
                            var mesaDb = mesasAtivas.FirstOrDefault(x => x.Numero == numeroMesa);
                            if (mesaDb != null) idMesaDb = mesaDb.Id;
                        }
                    }
                }

                // ✅ Mesa/local no post — usa IdMesa (não MesaNumero)
                pedidoPostLocal.IdMesa = idMesaDb;

                // 8) Totais
                var totalPedido = Round2(carrinhoSessao.Sum(x => x.Total));

                decimal taxaEntrega = 0m;

                if (enderecoSessao?.TipoAtendimento == TipoAtendimento.Delivery)
                {
                    if (enderecoSessao == null)
                        return (false, "Endereço não encontrado.", 0);

                    // The route data already in session is copied onto the DTO so the freight
                    // service can use it.
                    var ent = EnderecoHelper.EnderecoMapper.ToEnderecoPedidoDTO(enderecoSessao);
                    ent.PlaceId = enderecoSessao.PlaceId;
                    ent.DistanciaRotaKm = enderecoSessao.RotaEntregaKm;
                    ent.DuracaoRotaMin = enderecoSessao.RotaEntregaMin;
                    ent.RotaProvider = enderecoSessao.RotaEntregaProvider;

                    // The freight service receives the product subtotal together with the address.
                    var calcEntrega = await _freteNegocio.CalcularTaxaEntregaAsync(
                        empresa.Id,
                        ent,
                        subtotalProdutos: totalPedido
                    );

                    // A freight failure aborts the order, using the service's message when it
                    // gives one.
                    if (!calcEntrega.Sucesso)
                        return (false, calcEntrega.MensagemErro ?? "Falha ao calcular taxa de entrega.", 0);

                    taxaEntrega = Round2(calcEntrega.TaxaEntrega);

                    // Atualiza payload que será gravado (pagamento usa isso) + persiste Rota*
                    pagamentoSessao.ValorTaxaEntrega = taxaEntrega;
                    pedidoPostLocal.TaxaEntrega = taxaEntrega;

                    // ✅ Persiste dados de auditoria no endereço (pedido)
                    enderecoSessao.RotaEntregaKm = calcEntrega.DistanciaKm;
                    enderecoSessao.RotaEntregaMin = calcEntrega.DuracaoMin;
                    enderecoSessao.RotaEntregaProvider = calcEntrega.ProviderDistancia;
                    enderecoSessao.RotaEntregaJson = enderecoSessao.RotaEntregaJson; // mantém

                    // Garante que o pedidoPostLocal carrega o endereço com rota
                    pedidoPostLocal.Endereco = enderecoSessao;
                }
                else
                {
                    // ✅ Garantia: se não for delivery, NÃO pode ter rota/taxa
                    taxaEntrega = 0m;

                    // Outside delivery, any fee or route left over in session from an earlier
                    // delivery choice is zeroed, so it cannot reach the totals or the saved
                    // address.
                    pagamentoSessao.ValorTaxaEntrega = 0m;
                    pedidoPostLocal.TaxaEntrega = 0m;

                    // ✅ limpa rota do endereço salvo no pedido (se existir)
                    if (enderecoSessao != null)
                    {
                        enderecoSessao.RotaEntregaKm = 0;
                        enderecoSessao.RotaEntregaMin = 0;
                        enderecoSessao.RotaEntregaProvider = null;
                        enderecoSessao.RotaEntregaJson = null;

                        pedidoPostLocal.Endereco = enderecoSessao;
                    }
                }

                // cupom
                var couponCode = string.IsNullOrWhiteSpace(cupomSessao?.Codigo) ? null : cupomSessao!.Codigo.Trim().ToUpperInvariant();
                decimal descontoCupom = 0m;
                int? idCupom = null;

                if (!string.IsNullOrWhiteSpace(couponCode))
                {
                    // The coupon service gets a temporary user that carries only the company id.
                    var usuarioTemp = new ZaldeLia.Entidades.Empresa.Usuario { IdEmpresa = empresa.Id };

                    // ✅ passa taxaEntrega (delivery) ou 0 (não delivery)
                    var cupomVal = await _cupomNegocio.ValidarECalcularDescontoAsync(
                        usuarioTemp,
                        couponCode,
                        totalPedido,
                        taxaEntrega
                    );

                    // An invalid coupon does not block the order; the discount is simply dropped
                    // and the order goes on without it.
                    if (cupomVal.Valido)
                    {
                        descontoCupom = Round2(cupomVal.ValorDesconto);
                        idCupom = cupomVal.Cupom?.Id;
                    }
                    else
                    {
                        couponCode = null;
                        descontoCupom = 0m;
                        idCupom = null;
                    }
                }

                // The discount and coupon id are written to the payment even when they are 0 or
                // null, which clears any earlier values.
                pagamentoSessao.ValorDescontoAplicado = descontoCupom;
                pagamentoSessao.IdCupomDesconto = idCupom;

                // taxa forma pagamento percentual (opcional)
                decimal taxaFormaPagamento = 0m;
                if (pagamentoSessao.TaxaFormaPagamentoPercentual.HasValue &&
                    pagamentoSessao.TaxaFormaPagamentoPercentual.Value > 0)
                {
                    // The fee applies to the product subtotal only. Example: a subtotal of 50.00
                    // with 3% gives 1.50.
                    taxaFormaPagamento = Round2(totalPedido * (pagamentoSessao.TaxaFormaPagamentoPercentual.Value / 100m));
                    pagamentoSessao.ValorTaxaFormaPagamento = taxaFormaPagamento;
                }
                else
                {
                    pagamentoSessao.ValorTaxaFormaPagamento = 0m;
                }

                // ✅ Campos “oficiais” que podem ir para o e-mail no registrar (DELIVERY/TABLE/RETIRADA)
                pedidoPostLocal.TotalPedido = Round2(totalPedido);

                // Example: 50.00 + 8.00 fee + 1.50 - 10.00 discount = 49.50. A discount larger
                // than that sum is clamped to 0 on the next line.
                var finalCalc = Round2(Round2(totalPedido + taxaEntrega + taxaFormaPagamento) - descontoCupom);
                if (finalCalc < 0) finalCalc = 0m;
                pedidoPostLocal.TotalFinal = finalCalc;

                // Reassigned so the post surely holds the objects as mutated above.
                pedidoPostLocal.Pagamento = pagamentoSessao;
                pedidoPostLocal.Endereco = enderecoSessao;

                // Registration gets the fully assembled post; its failure message is passed
                // through unchanged.
                var resultado = await RegistrarPedidoAsync(slug, pedidoPostLocal);

                if (!resultado.Sucesso || resultado.Pedido == null)
                    return (false, resultado.Mensagem, 0);

                return (true, "Pedido registrado com sucesso!", resultado.Pedido.Id);
            }
            catch (Exception ex)
            {
                // Exception details go only to the log; the caller gets a generic message.
                _logger.LogError(ex, "Erro no ConfirmarPedidoAsync");
                return (false, "Erro ao confirmar o pedido.", 0);
            }
        }

        /// <summary>
        /// Recomputes the same totals and checks as ConfirmarPedidoAsync without saving, checking
        /// stock, checking opening hours or calling the freight service; resultadoValidacao repeats
        /// totalFinal together with the ok flag and the first error message.
        /// </summary>
        public async Task<(List<PedidoConfirmacaoViewModel> carrinho, ModalPedidoPagamentoViewModel pagamento, FinalizarPedidoViewModel pedidoPost,
              decimal subtotal, decimal frete, decimal desconto, decimal totalFinal, (decimal totalFinal, bool ok, string motivo) resultadoValidacao)>
        RecalcularEValidarConfirmacaoAsync(
            string slug,
            EmpresaContratante empresa,
            List<PedidoConfirmacaoViewModel>? carrinho,
            ModalPedidoPagamentoViewModel? pagamento,
            ModalPedidoEnderecoViewModel? endereco,
            PedidoCupomSessionViewModel? cupomSess)
        {
            carrinho ??= new List<PedidoConfirmacaoViewModel>();
            NormalizarCarrinhoParaView(carrinho);

            // A missing payment is replaced with an empty one, so the returned tuple always holds
            // a payment object that the fee and coupon fields below are written into.
            pagamento ??= new ModalPedidoPagamentoViewModel();

            decimal subtotal = Round2(carrinho.Sum(c => c.Total));
            decimal frete = 0m;

            // The delivery fee is taken from what is already stored rather than recalculated. The
            // address value comes first, then the payment value, then 0; non-delivery orders keep
            // 0.
            if (endereco?.TipoAtendimento == TipoAtendimento.Delivery)
            {
                // Mantém compat: se vier null, tenta do pagamento (já que endereço atualiza junto)
                frete = Round2(endereco?.ValorTaxaEntrega ?? pagamento.ValorTaxaEntrega ?? 0m);
            }

            // 1) Cupom -> desconto
            string? couponCode = string.IsNullOrWhiteSpace(cupomSess?.Codigo)
                ? null
                : cupomSess!.Codigo.Trim().ToUpperInvariant();

            decimal desconto = 0m;
            int? idCupom = null;

            if (!string.IsNullOrWhiteSpace(couponCode))
            {
                // ✅ passa o frete real
                var cupomVal = await _cupomNegocio.ValidarECalcularDescontoAsync(
                    new Usuario { IdEmpresa = empresa.Id },
                    couponCode,
                    subtotal,
                    frete
                );

                if (cupomVal.Valido)
                {
                    desconto = Round2(cupomVal.ValorDesconto);
                    idCupom = cupomVal.Cupom?.Id;
                }
                else
                {
                    couponCode = null;
                    desconto = 0m;
                    idCupom = null;
                }
            }

            // 2) Taxa de forma de pagamento
            decimal taxaFormaPagamento = 0m;
            if (pagamento.TaxaFormaPagamentoPercentual.HasValue &&
                pagamento.TaxaFormaPagamentoPercentual.Value > 0m)
            {
                // Same percentage rule as in ConfirmarPedidoAsync, applied to the product
                // subtotal.
                taxaFormaPagamento = Round2(subtotal * (pagamento.TaxaFormaPagamentoPercentual.Value / 100m));
                pagamento.ValorTaxaFormaPagamento = taxaFormaPagamento;
            }
            else
            {
                pagamento.ValorTaxaFormaPagamento = 0m;
            }
            pagamento.ValorDescontoAplicado = desconto;
            pagamento.IdCupomDesconto = idCupom;

            // 3) Total
            decimal total = Round2(subtotal + frete + taxaFormaPagamento);
            // The fees are added first and the discount is taken off afterward, with a floor of
            // zero, mirroring the order-confirmation arithmetic.
            decimal totalFinal = Round2(total - desconto);
            if (totalFinal < 0) totalFinal = 0m;

            // 4) Monta post recalculado
            var pedidoPost = new FinalizarPedidoViewModel
            {
                Slug = slug,
                Itens = carrinho,
                Endereco = endereco,
                Pagamento = pagamento,

                CupomCodigo = couponCode,
                DescontoCupom = desconto,
                IdCupomDesconto = idCupom,

                TotalPedido = subtotal,
                TaxaEntrega = frete,
                TotalFinal = totalFinal,

                TipoAtendimento = endereco?.TipoAtendimento,
                MesaNumero = endereco?.Mesa
            };

            string? msg = null;

            // pagamentoValido starts as the payment check and then becomes the overall validity
            // flag, which the contact and address checks can also turn false.
            var pagamentoValido = pagamento.FormaPagamentoValida;
            if (!pagamentoValido)
            {
                // Messages use ??= so the first failing check wins: the payment error first, then
                // contact, then address.
                msg = pagamento.ObterErroFormaPagamento() ?? "Selecione uma forma de pagamento.";
            }

            // Blindagem leve: endereço entrega completo (se delivery)
            if (endereco?.TipoAtendimento == TipoAtendimento.Delivery)
            {
                if (!ContatoBasicoOk(endereco))
                {
                    pagamentoValido = false;
                    msg ??= "Informe seu nome e um telefone válido.";
                }
                else if (!EnderecoEntregaCompleto(endereco))
                {
                    pagamentoValido = false;
                    msg ??= "Endereço de entrega incompleto ou não verificado.";
                }
                else if (!pagamentoValido)
                {
                    pagamentoValido = false;
                }
            }
            else
            {
                // Outside delivery only the contact data is checked, as in ConfirmarPedidoAsync.
                if (!ContatoBasicoOk(endereco))
                {
                    pagamentoValido = false;
                    msg ??= "Informe seu nome e um telefone válido.";
                }
                else if (!pagamentoValido)
                {
                    pagamentoValido = false;
                }
            }

            // The cart and payment are returned as the same instances that were normalized and
            // updated above.
            return (carrinho, pagamento, pedidoPost, subtotal, frete, desconto, totalFinal, (totalFinal, pagamentoValido, msg));
        }
    }
}
