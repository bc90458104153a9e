/*
 * Turns a customer's checkout submission for a store found by slug into a saved order, or into a
 * failure message when a check fails. The flow resolves the company, reuses or stores a manual
 * address and checks combo availability. It then loads every referenced product and extra in two
 * batch queries, computes fees and the total, and builds the order's item tree from the cart.
 * Address and item fingerprints are computed before saving so that blocked addresses and repeated
 * orders can be refused. When the repeat check applies, a serializable transaction spans that
 * check, the save and the creation of processing destinations, and failures are logged and
 * returned as a generic error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using ZaldeLia.Dados.Contexto;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Entidades;
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Impressao;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using ZaldeLia.Core.Extencoes;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Core.Helpers;

namespace ZaldeLia.Negocio.Servicos
{
    public partial class PedidoServiceNegocio : IPedidoServiceNegocio
    {
        /// <summary>
        /// Returns a tuple of success flag, a user-facing message in Portuguese and the saved
        /// order. The order is non-null only on success, and each validation failure returns early
        /// with its own message and a null order.
        /// </summary>
        private async Task<(bool success, string mensagem, Pedido? pedido)> RegistrarPedidoClientePrivadoAsync(
            string slug,
            FinalizarPedidoViewModel viewModel)
        {
            // This outer catch takes every exception, including the ones the save block rethrows
            // after its rollback. It turns each into a logged error and the generic failure
            // message, so callers receive a tuple rather than an exception.
            try
            {
                // The slug decides which company the order belongs to, and everything below keys
                // on empresa.Id.
                var empresaSlug = await _empresaNegocio.BuscarEmpresaPorSlugAsync(slug);
                // A missing lookup result and a result without a company are treated the same way.
                if (empresaSlug?.Empresa == null)
                    return (false, "Empresa não encontrada.", null);

                var empresa = empresaSlug.Empresa;
                var endereco = viewModel.Endereco;
                var pagamento = viewModel.Pagamento;
                var itensCarrinho = viewModel.Itens;

                // Stays null unless the address is manual. It is then set to an existing matching
                // record or to a newly saved one, and is stored on the order as IdEnderecoManual.
                int? enderecoManualId = null;

                // Either signal is enough: a Provider of "MANUAL" in any letter case, or the
                // explicit manual mode. A null address yields false because both null-propagating
                // comparisons then evaluate to false.
                var isManual =
                    (endereco?.Provider?.Equals("MANUAL", StringComparison.OrdinalIgnoreCase) == true)
                    || endereco?.ModoEndereco == ModoEndereco.Manual;

                if (isManual)
                {
                    var cep = endereco?.CEP;

                    // Looks for an identical stored address for this company so that repeated
                    // checkouts reuse one record. Values are trimmed and a blank complement is
                    // passed as null, the same normalisation used for the new record below, so
                    // lookup and insert describe an address the same way.
                    var enderecoExistente = await _pedidoRepositorio.BuscarEnderecoManualIgualAsync(
                        idEmpresa: empresa.Id,
                        endereco: endereco?.Endereco?.Trim(),
                        numero: endereco?.Numero?.Trim(),
                        complemento: string.IsNullOrWhiteSpace(endereco?.Complemento) ? null : endereco!.Complemento!.Trim(),
                        bairro: endereco?.Bairro?.Trim(),
                        cidade: endereco?.Cidade?.Trim(),
                        estado: endereco?.Estado?.Trim(),
                        cep: cep?.Trim(),
                        latitude: endereco?.Latitude,
                        longitude: endereco?.Longitude
                    );

                    if (enderecoExistente != null)
                    {
                        enderecoManualId = enderecoExistente.Id;
                    }
                    else
                    {
                        // When the submission leaves them null, Provider defaults to "MANUAL" and
                        // IsVerified to true.
                        var novoEndereco = new EnderecoManual
                        {
                            IdEmpresa = empresa.Id,
                            Endereco = endereco?.Endereco?.Trim(),
                            Numero = endereco?.Numero?.Trim(),
                            Complemento = string.IsNullOrWhiteSpace(endereco?.Complemento) ? null : endereco!.Complemento!.Trim(),
                            Bairro = endereco?.Bairro?.Trim(),
                            Cidade = endereco?.Cidade?.Trim(),
                            Estado = endereco?.Estado?.Trim(),
                            Cep = cep?.Trim(),
                            Latitude = endereco?.Latitude,
                            Longitude = endereco?.Longitude,
                            Provider = endereco?.Provider ?? "MANUAL",
                            IsVerified = endereco?.IsVerified ?? true,
                            ValidatedKey = endereco?.ValidatedKey
                        };

                        // This save happens before the empty-cart check, so the address can be
                        // stored even when the order itself is then refused.
                        var enderecoSalvo = await _pedidoRepositorio.SalvarEnderecoManualAsync(novoEndereco);
                        enderecoManualId = enderecoSalvo.Id;
                    }
                }

                // Null and empty carts are both refused here, so every later step may assume at
                // least one cart line.
                if (itensCarrinho == null || !itensCarrinho.Any())
                    return (false, "Carrinho vazio.", null);
                
                // Only lines flagged as combos with a positive combo id are checked. The query is
                // lazy and is enumerated once, by the loop below.
                var combosCarrinho = itensCarrinho
                    .Where(x => x.EhCombo && x.IdCombo.HasValue && x.IdCombo.Value > 0);

                foreach (var comboLoja in combosCarrinho)
                {
                    // Availability is asked once per combo line at the current UTC time, so a cart
                    // holding the same combo twice asks twice. The first unavailable combo ends
                    // the whole checkout.
                    if (!await _comboNegocio.EstaDisponivelAgoraAsync(empresa.Id, comboLoja.IdCombo!.Value, DateTime.UtcNow))
                    {
                        // The message names the combo and falls back to the line's group name when
                        // the combo name is blank.
                        var comboNome = string.IsNullOrWhiteSpace(comboLoja.NomeCombo)
                            ? comboLoja.NomeGrupo
                            : comboLoja.NomeCombo;

                        return (false,
                            $"O combo '{comboNome}' não está mais disponível. Remova-o do carrinho para continuar.",
                            null);
                    }
                }

                // The display name prefers FormaPagamentoNome and the third-party code prefers
                // FormaPagamentoCodigoTerceiro. Both fall back to MetodoPagamento and then to an
                // empty string, so neither order field is null.
                var nomeMetodoPagamento = pagamento?.FormaPagamentoNome ?? pagamento?.MetodoPagamento ?? string.Empty;
                var codigoTerceiroPagamento = pagamento?.FormaPagamentoCodigoTerceiro ?? pagamento?.MetodoPagamento ?? string.Empty;

                // ✅ COLETA TODOS OS IDs PRIMEIRO
                var produtosIds = new HashSet<int>();
                // The sets drop repeated ids across all cart lines, so each product or extra is
                // requested once in the batch lookups.
                var extrasIds = new HashSet<int>();

                // Ids are gathered from every place a cart line can mention them: sabores, general
                // extras, per-sabor extras, legacy extras and, for combos, each step's items, step
                // extras and per-item extras. Null entries and ids of zero or less are skipped.
                foreach (var vm in itensCarrinho)
                {
                    foreach (var sabor in vm.Sabores ?? Enumerable.Empty<ItemPedidoResumoViewModel>())
                    {
                        if (sabor?.Id > 0) produtosIds.Add(sabor.Id);
                    }

                    var extrasGeraisGarantia = vm.ExtrasGerais ?? new List<ItemPedidoResumoViewModel>();
                    foreach (var extra in extrasGeraisGarantia)
                    {
                        if (extra?.Id > 0) extrasIds.Add(extra.Id);
                    }

                    // A null dictionary, or a null list inside it, contributes nothing rather than
                    // throwing.
                    var extrasPorSaborGarantia = vm.ExtrasPorSabor?.Values ?? Enumerable.Empty<List<ItemPedidoResumoViewModel>>();
                    foreach (var lista in extrasPorSaborGarantia)
                    {
                        var listaSegura = lista ?? new List<ItemPedidoResumoViewModel>();
                        foreach (var extra in listaSegura)
                        {
                            if (extra?.Id > 0) extrasIds.Add(extra.Id);
                        }
                    }

                    var extrasLegadoGarantia = vm.Extras ?? new List<ItemPedidoResumoViewModel>();
                    foreach (var extra in extrasLegadoGarantia)
                    {
                        if (extra?.Id > 0) extrasIds.Add(extra.Id);
                    }

                    // Combo step ids go into the same sets, so the building loop can resolve combo
                    // products and extras from the same two maps as ordinary items.
                    if (vm.EhCombo && vm.PassosCombo != null && vm.PassosCombo.Count > 0)
                    {
                        foreach (var passo in vm.PassosCombo)
                        {
                            var itensPasso = passo.Itens ?? new List<ComboConfirmacaoItemViewModel>();
                            foreach (var item in itensPasso)
                            {
                                if (item?.Id > 0) produtosIds.Add(item.Id);
                            }

                            var extrasPassoGarantia = passo.ExtrasGerais ?? new List<ComboConfirmacaoExtraViewModel>();
                            foreach (var extra in extrasPassoGarantia)
                            {
                                if (extra?.Id > 0) extrasIds.Add(extra.Id);
                            }

                            var itensPassoGarantia = passo.Itens ?? new List<ComboConfirmacaoItemViewModel>();
                            foreach (var item in itensPassoGarantia)
                            {
                                var extrasPorItem = item.Extras ?? new List<ComboConfirmacaoExtraViewModel>();
                                foreach (var extra in extrasPorItem)
                                {
                                    if (extra?.Id > 0) extrasIds.Add(extra.Id);
                                }
                            }
                        }
                    }
                }
                // ✅ BUSCA PRODUTOS E EXTRAS EM LOTE
                var produtosMap = await _pedidoRepositorio.BuscarProdutosComGrupoAsync(produtosIds.ToList());
                // Both maps are keyed by id, and an id the repository does not return is simply
                // absent. The building code below uses TryGetValue and either skips such entries
                // or rejects the line.
                var extrasMap = await _pedidoRepositorio.BuscarExtrasComGrupoAsync(extrasIds.ToList());
                // One timestamp is reused for DataPedido and DataCriacao, so both fields hold the
                // same instant.
                var now = DateTime.UtcNow;
                // The subtotal is the sum of the submitted line totals, the same figures stored as
                // ValorTotal on the ordinary items below.
                decimal subtotal = itensCarrinho.Sum(i => i.Total);
                // The discount is taken from the payment section first, then from DescontoCupom,
                // and defaults to zero.
                decimal descontoAplicado = viewModel?.Pagamento?.ValorDescontoAplicado
                                           ?? pagamento?.ValorDescontoAplicado
                                           ?? viewModel?.DescontoCupom
                                           ?? 0m;

                // The coupon id comes only from the payment section, and null means no coupon is
                // linked.
                int? idCupom = viewModel?.Pagamento?.IdCupomDesconto
                               ?? pagamento?.IdCupomDesconto;

                // Delivery is recognised either from the payment text "entrega" in any letter case
                // or from the EntregaMoto attendance type.
                bool isEntrega = string.Equals(pagamento?.EntregaOuRetirada, "entrega", StringComparison.OrdinalIgnoreCase)
                                 || viewModel?.TipoAtendimento == TipoAtendimento.EntregaMoto;
                // The delivery fee is charged only for delivery, and a negative submitted fee is
                // raised to zero.
                decimal taxaEntrega = 0;
                if (isEntrega)
                {
                    taxaEntrega = viewModel!.TaxaEntrega;
                    if (taxaEntrega < 0) taxaEntrega = 0;
                }
                decimal taxaFormaPagamento = 0;

                // A positive fixed payment fee wins. Otherwise a positive percentage is applied to
                // the subtotal alone, without the delivery fee: 2.5 percent of 50.00 is 1.25, and
                // 3 percent of 33.35 is 1.0005, which rounds to 1.00.
                if (pagamento?.ValorTaxaFormaPagamento is decimal taxaFixa && taxaFixa > 0)
                    taxaFormaPagamento = taxaFixa;
                else if (pagamento?.TaxaFormaPagamentoPercentual is decimal taxaPercent && taxaPercent > 0)
                    taxaFormaPagamento = Math.Round(subtotal * (taxaPercent / 100m), 2, MidpointRounding.AwayFromZero);

                // Worked example: subtotal 50.00, delivery 8.00, payment fee 1.25 and discount
                // 10.00 give 49.25. Math.Max keeps the total at zero when the discount exceeds the
                // rest, so a 70.00 discount on the same values yields 0.
                var total = Math.Max(0, subtotal + taxaEntrega + taxaFormaPagamento - descontoAplicado);

                string? rotaEntregaJson = null;
                string? rotaEntregaProvider = null;
                double? rotaEntregaKm = null;
                double? rotaEntregaMin = null;

                // Route data is kept only for delivery orders. Blank JSON or provider text is
                // stored as null, while distance and time are copied as they come.
                if (isEntrega && endereco != null)
                {
                    rotaEntregaJson = !string.IsNullOrWhiteSpace(endereco.RotaEntregaJson) ? endereco.RotaEntregaJson : null;
                    rotaEntregaProvider = !string.IsNullOrWhiteSpace(endereco.RotaEntregaProvider) ? endereco.RotaEntregaProvider : null;
                    rotaEntregaKm = endereco.RotaEntregaKm;
                    rotaEntregaMin = endereco.RotaEntregaMin;
                }

                // The order is assembled in memory and saved only after every check, and Itens
                // starts empty until the cart loop below fills it. TipoEntrega becomes "entrega",
                // "consumo_local" or "retirada", and the repeat check later filters stored orders
                // on these same strings.
                var pedido = new Pedido
                {
                    IdEmpresa = empresa.Id,
                    Origem = OrigemPedido.Cliente,
                    NomeCliente = endereco?.Nome,
                    TelefoneCliente = endereco?.Telefone,
                    CpfNaNota = pagamento?.IncluirCPF ?? false,
                    CpfCliente = pagamento?.CPFNota,
                    EnderecoEntrega = endereco?.Endereco,
                    NumeroEntrega = endereco?.Numero,
                    ComplementoEntrega = endereco?.Complemento,
                    BairroEntrega = endereco?.Bairro,
                    CidadeEntrega = endereco?.Cidade,
                    UfEntrega = endereco?.Estado,
                    CepEntrega = endereco?.CEP,
                    IdEnderecoManual = enderecoManualId,
                    IdMesa = viewModel.IdMesa,
                    IdClienteLoja = viewModel.IdClienteLoja,
                    FormaPagamento = nomeMetodoPagamento,
                    CodigoTerceiroFormaPagamento = codigoTerceiroPagamento,
                    QuerTroco = pagamento?.SolicitaTroco ?? false,
                    ValorTroco = pagamento?.ValorTroco,
                    TipoEntrega = isEntrega ? "entrega" : (viewModel?.TipoAtendimento == TipoAtendimento.ConsumoLocal ? "consumo_local" : "retirada"),
                    ValorTaxaEntrega = taxaEntrega,
                    ValorTaxaFormaPagamento = taxaFormaPagamento,
                    ValorTotal = total,
                    ValorDescontoAplicado = descontoAplicado,
                    IdCupomDesconto = idCupom,
                    RotaEntregaJson = rotaEntregaJson,
                    RotaEntregaProvider = rotaEntregaProvider,
                    RotaEntregaKm = rotaEntregaKm,
                    RotaEntregaMin = rotaEntregaMin,
                    Observacoes = null,

                    StatusZaldeliaAutomation = 1,
                    IdUsuarioCriacao = 1,

                    DataPedido = now,
                    DataCriacao = now,

                    Itens = new List<PedidoItem>()
                };

                // The address fingerprint is computed for every order. It comes from the injected
                // service when present and from this class's GerarFingerprintEnderecoAsync
                // otherwise, and it feeds both the blocked-address check and the repeated-order
                // comparison.
                pedido.FingerprintEndereco = _enderecoFingerprintService is null
                    ? await GerarFingerprintEnderecoAsync(empresa.Id, endereco)
                    : await _enderecoFingerprintService.GerarAsync(
                        empresa.Id,
                        endereco?.EnderecoCacheId,
                        endereco?.CEP,
                        endereco?.Endereco,
                        endereco?.Numero,
                        endereco?.Bairro,
                        endereco?.Cidade,
                        endereco?.Estado
                    );

                // Blocking applies only to deliveries of companies that enable it, so pickup and
                // table orders skip the lookup entirely.
                bool bloqueiaEndereco = isEntrega && empresa.BloqueiaEnderecosPedido;
                if (bloqueiaEndereco && await EnderecoEstaBloqueadoAsync(empresa.Id, pedido.FingerprintEndereco))
                {
                    return (false,
                        "Endereço informado está bloqueado, não podemos aceitar pedidos para esse endereço.",
                        null);
                }

                // Logs the UTC instant and both stored dates in round-trip "o" format next to the
                // company's time zone id.
                _logger.LogInformation(
                    "Criando pedido cliente. UtcNow={UtcNow:o} DataPedido={DataPedido:o} DataCriacao={DataCriacao:o} TimeZoneEmpresa={TimeZone}",
                    now, pedido.DataPedido, pedido.DataCriacao, empresa.TimeZoneId);

                // Each cart line becomes order items. A combo with steps expands into one item per
                // non-empty step per combo unit, and any other line, including a combo-flagged
                // line without steps, becomes one item with its sabores and extras.
                foreach (var itemCarrinho in itensCarrinho)
                {
                    if (itemCarrinho.EhCombo
                        && itemCarrinho.IdCombo.HasValue
                        && itemCarrinho.IdCombo.Value > 0
                        && itemCarrinho.PassosCombo != null
                        && itemCarrinho.PassosCombo.Count > 0)
                    {
                        int idCombo = itemCarrinho.IdCombo.Value;
                        // A quantity of zero or less still records one combo occurrence.
                        int quantidadeCombo = Math.Max(1, itemCarrinho.Quantidade);
                        var (combo, comboExisteNaEmpresa, comboMensagem) = await _comboNegocio.ObterComboCompletoPorEmpresaAsync(
                            empresa.Id,
                            idCombo);

                        if (!comboExisteNaEmpresa || combo == null || combo.Id <= 0)
                        {
                            return (false, $"Combo {idCombo} não encontrado para registrar o pedido. {comboMensagem}", null);
                        }

                        // Replacing a null item list lets the step lookup below run without a null
                        // check.
                        combo.Itens ??= new List<ComboItem>();

                        // Finds the highest ComboOrdem already used for this combo in this order,
                        // or 0, so a second cart line with the same combo continues the numbering.
                        // For example, if an earlier line produced occurrences 1 and 2 and this
                        // line has quantity 2, its items get ComboOrdem 3 and 4.
                        var itensCombo = pedido.Itens
                            .Where(pi => pi.EhCombo && pi.IdCombo == idCombo && pi.ComboOrdem.HasValue);
                        var maiorComboOrdem = itensCombo
                            .Select(pi => pi.ComboOrdem!.Value)
                            .DefaultIfEmpty(0)
                            .Max();

                        // Each unit of the combo is one occurrence. All step items of one
                        // occurrence share the same ComboOrdem, and that shared value is what
                        // groups them together.
                        for (var ocorrencia = 1; ocorrencia <= quantidadeCombo; ocorrencia++)
                        {
                            maiorComboOrdem++;

                            // Steps are processed in Passo order, so their items are added to the
                            // order in step sequence.
                            foreach (var passo in itemCarrinho.PassosCombo.OrderBy(p => p.Passo))
                            {
                                var itensPasso = passo.Itens ?? new List<ComboConfirmacaoItemViewModel>();
                                // A step with no chosen items produces no order item, even if it
                                // has general extras.
                                if (itensPasso.Count == 0) continue;

                                // The combo definition item whose Ordem equals the step number
                                // supplies IdComboItem. When none matches, IdComboItem stays null
                                // and ComboItemOrdem falls back to the step number.
                                var comboItem = combo.Itens
                                    .OrderBy(ci => ci.Ordem)
                                    .FirstOrDefault(ci => ci.Ordem == passo.Passo);

                                // The step's group comes from the first chosen item whose product
                                // was loaded with a positive group id, and it stays 0 when none
                                // qualifies.
                                int idGrupoCombo = 0;
                                foreach (var itemNoPasso in itensPasso)
                                {
                                    if (itemNoPasso?.Id > 0 &&
                                        produtosMap.TryGetValue(itemNoPasso.Id, out var produtoNoPasso) &&
                                        produtoNoPasso != null &&
                                        produtoNoPasso.IdGrupo > 0)
                                    {
                                        idGrupoCombo = produtoNoPasso.IdGrupo;
                                        break;
                                    }
                                }

                                // The name falls back from the step's trimmed group name to
                                // "Combo: " plus the combo name, and then to plain "Combo".
                                var nomeGrupoPasso = string.IsNullOrWhiteSpace(passo.NomeGrupo)
                                    ? (string.IsNullOrWhiteSpace(itemCarrinho.NomeCombo) ? "Combo" : $"Combo: {itemCarrinho.NomeCombo}")
                                    : passo.NomeGrupo.Trim();

                                // The step's paid subtotal is rounded to cents and stored as both
                                // unit and total value with quantity 1. Pricing therefore lives in
                                // these step items: a combo of quantity 2 adds the same step
                                // values twice.
                                var subtotalPasso = Math.Round(passo.SubtotalPago, 2, MidpointRounding.AwayFromZero);

                                var itemPedidoCombo = new PedidoItem
                                {
                                    IdGrupo = idGrupoCombo,
                                    NomeGrupo = nomeGrupoPasso,
                                    IdDivisao = itemCarrinho.IdDivisao,
                                    IdTamanho = itemCarrinho.IdTamanho,
                                    NomeTamanho = itemCarrinho.NomeTamanho,
                                    Quantidade = 1,
                                    ValorUnitario = subtotalPasso,
                                    ValorTotal = subtotalPasso,
                                    Observacoes = itemCarrinho.PermiteObservacoes ? (itemCarrinho.Observacoes ?? "") : null,
                                    EhCombo = true,
                                    IdCombo = idCombo,
                                    ComboNome = itemCarrinho.NomeCombo,
                                    ComboOrdem = maiorComboOrdem,
                                    IdComboItem = comboItem?.Id,
                                    ComboItemOrdem = comboItem?.Ordem ?? passo.Passo,
                                    Sabores = new List<PedidoItemProduto>(),
                                    Extras = new List<PedidoItemExtra>()
                                };

                                // Maps a product id to its flavour entry within this step item, so
                                // the extras pass can attach each item's extras to the right
                                // flavour.
                                var pizzaPorProdutoCombo = new Dictionary<int, PedidoItemProduto>();

                                foreach (var itemNoPasso in itensPasso)
                                {
                                    // Entries with no id, or whose product was not loaded, are
                                    // skipped without failing the order.
                                    if (itemNoPasso == null || itemNoPasso.Id <= 0) continue;
                                    if (!produtosMap.TryGetValue(itemNoPasso.Id, out var produtoItem) || produtoItem == null) continue;

                                    var pedidoItemSabor = new PedidoItemProduto
                                    {
                                        IdProduto = produtoItem.Id
                                    };

                                    itemPedidoCombo.Sabores.Add(pedidoItemSabor);
                                    // If the same product appears twice in a step, both flavour
                                    // entries are added, but the map keeps the later one for
                                    // linking extras.
                                    pizzaPorProdutoCombo[itemNoPasso.Id] = pedidoItemSabor;

                                    // This fills the group only when the scan above left it at 0.
                                    if (itemPedidoCombo.IdGrupo <= 0 && produtoItem.IdGrupo > 0)
                                    {
                                        itemPedidoCombo.IdGrupo = produtoItem.IdGrupo;
                                    }
                                }

                                // Extras need a second pass because they refer to the flavour
                                // entries created by the first pass.
                                foreach (var itemNoPasso in itensPasso)
                                {
                                    if (itemNoPasso?.Extras == null || itemNoPasso.Extras.Count == 0) continue;

                                    // When the item has no flavour entry, the reference stays null
                                    // and its extras are recorded as general extras of the step
                                    // item.
                                    pizzaPorProdutoCombo.TryGetValue(itemNoPasso.Id, out var pedidoItemSaborRef);

                                    foreach (var extraJson in itemNoPasso.Extras)
                                    {
                                        if (extraJson == null || extraJson.Id <= 0) continue;
                                        if (!extrasMap.TryGetValue(extraJson.Id, out var extraReal) || extraReal == null) continue;

                                        // Each extra counts once, and its unit price is the cart's
                                        // Preco rounded to cents, so its total equals that rounded
                                        // price. The loaded extra supplies the ids and the group
                                        // name, with "Grupo Extra" when the group is missing.
                                        var quantidadeExtra = 1;
                                        var unitExtra = Math.Round(extraJson.Preco, 2, MidpointRounding.AwayFromZero);
                                        var totalExtra = Math.Round(unitExtra * quantidadeExtra, 2, MidpointRounding.AwayFromZero);

                                        itemPedidoCombo.Extras.Add(new PedidoItemExtra
                                        {
                                            IdExtra = extraReal.Id,
                                            IdGrupoExtra = extraReal.IdGrupoExtra,
                                            NomeExtra = extraJson.Nome,
                                            NomeGrupoExtra = extraReal.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                                            Quantidade = quantidadeExtra,
                                            ValorUnitario = unitExtra,
                                            ValorTotal = totalExtra,
                                            EhExtraGeral = pedidoItemSaborRef == null,
                                            PedidoItemProduto = pedidoItemSaborRef,
                                            NomeSaborVinculado = extraJson.NomeItemRef
                                        });
                                    }
                                }

                                // Step-level extras are always general and linked to no flavour.
                                var extrasGeraisCombo = passo.ExtrasGerais ?? new List<ComboConfirmacaoExtraViewModel>();
                                foreach (var extraGeral in extrasGeraisCombo)
                                {
                                    if (extraGeral == null || extraGeral.Id <= 0) continue;
                                    if (!extrasMap.TryGetValue(extraGeral.Id, out var extraRealGeral) || extraRealGeral == null) continue;

                                    var quantidadeExtra = 1;
                                    var unitExtraGeral = Math.Round(extraGeral.Preco, 2, MidpointRounding.AwayFromZero);
                                    var totalExtraGeral = Math.Round(unitExtraGeral * quantidadeExtra, 2, MidpointRounding.AwayFromZero);

                                    itemPedidoCombo.Extras.Add(new PedidoItemExtra
                                    {
                                        IdExtra = extraRealGeral.Id,
                                        IdGrupoExtra = extraRealGeral.IdGrupoExtra,
                                        NomeExtra = extraGeral.Nome,
                                        NomeGrupoExtra = extraRealGeral.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                                        Quantidade = quantidadeExtra,
                                        ValorUnitario = unitExtraGeral,
                                        ValorTotal = totalExtraGeral,
                                        EhExtraGeral = true,
                                        IdPedidoItemProduto = null,
                                        NomeSaborVinculado = null
                                    });
                                }

                                // One item is added per non-empty step in every occurrence.
                                pedido.Itens.Add(itemPedidoCombo);
                            }
                        }

                        // Combos expanded by steps skip the ordinary-item path below.
                        continue;
                    }

                    // The first flavour must be a loaded product, or the whole checkout fails. Its
                    // product supplies the item's group id and a fallback group name.
                    var saborBase = itemCarrinho.Sabores?.FirstOrDefault();
                    if (saborBase == null || !produtosMap.TryGetValue(saborBase.Id, out var produtoBase))
                        return (false, "Item do carrinho inválido (sabor base não encontrado).", null);

                    // Collects group id, name, third-party code and grouping for every loaded
                    // flavour in cart order, leaving out flavours that were not loaded.
                    var gruposConcat = new List<(int Id, string? Nome, string? Codigo, string? Agrupamento)>();
                    var saboresReais = itemCarrinho.Sabores ?? Enumerable.Empty<ItemPedidoResumoViewModel>();
                    foreach (var s in saboresReais)
                    {
                        if (produtosMap.TryGetValue(s.Id, out var produtoLoop))
                        {
                            var grupo = produtoLoop.Grupo;
                            gruposConcat.Add((produtoLoop.IdGrupo, grupo?.Nome, grupo?.CodigoTerceiro, grupo?.Agrupamento));
                        }
                    }

                    // Distinct non-blank group names are joined with " - ", so flavours from
                    // "Pizzas", "Pizzas" and "Doces" give "Pizzas - Doces". With no names, it
                    // falls back to the base product's group name and then to "Grupo".
                    var nomeGrupoFinal = string.Join(" - ", gruposConcat.Select(x => x.Nome).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct());
                    if (string.IsNullOrWhiteSpace(nomeGrupoFinal)) nomeGrupoFinal = produtoBase.Grupo?.Nome ?? "Grupo";

                    // The grouping code is the first non-blank one. Third-party codes are made
                    // distinct and joined with ";", so codes A, B, A give "A;B".
                    var codigoAgrupamentoFinal = gruposConcat.Select(x => x.Agrupamento).FirstOrDefault(a => !string.IsNullOrWhiteSpace(a));
                    var codigoTerceiroGruposFinal = string.Join(";", gruposConcat.Select(x => x.Codigo).Where(c => !string.IsNullOrWhiteSpace(c)).Distinct());

                    // A combo-flagged line without steps still records its combo id here, while
                    // non-combo lines keep null.
                    int? idComboParaPedido = null;
                    if (itemCarrinho.EhCombo && itemCarrinho.IdCombo is int idComboValor && idComboValor > 0)
                    {
                        idComboParaPedido = idComboValor;
                    }

                    // Unit value is the line total divided by the quantity, with the divisor at
                    // least 1, rounded to cents, while ValorTotal keeps the exact line total: a
                    // 25.00 line of quantity 3 stores 8.33 and 25.00. Observacoes is an empty
                    // string rather than null when notes are allowed but none were typed.
                    var itemPedido = new PedidoItem
                    {
                        IdGrupo = produtoBase.IdGrupo,
                        NomeGrupo = nomeGrupoFinal,
                        IdDivisao = itemCarrinho.IdDivisao,
                        IdTamanho = itemCarrinho.IdTamanho,
                        NomeTamanho = itemCarrinho.NomeTamanho,
                        Quantidade = itemCarrinho.Quantidade,
                        ValorUnitario = Math.Round(itemCarrinho.Total / Math.Max(1, itemCarrinho.Quantidade), 2, MidpointRounding.AwayFromZero),
                        ValorTotal = itemCarrinho.Total,
                        IdGruposConcat = itemCarrinho.IdGruposConcat,
                        CodigoAgrupamento = codigoAgrupamentoFinal,
                        CodigoTerceiroGrupos = codigoTerceiroGruposFinal,
                        Observacoes = itemCarrinho.PermiteObservacoes ? (itemCarrinho.Observacoes ?? "") : null,
                        EhCombo = itemCarrinho.EhCombo,
                        IdCombo = idComboParaPedido,
                        Sabores = new List<PedidoItemProduto>(),
                        Extras = new List<PedidoItemExtra>()
                    };

                    // Links flavour ids to their entries, so each extra in ExtrasPorSabor can be
                    // attached through its own IdSabor.
                    var pizzaPorProduto = new Dictionary<int, PedidoItemProduto>();

                    // ✅ Sabores SEQUENCIAIS
                    var saboresSeq = itemCarrinho.Sabores ?? new List<ItemPedidoResumoViewModel>();
                    foreach (var saborVm in saboresSeq)
                    {
                        if (produtosMap.TryGetValue(saborVm.Id, out var produtoCorreto))
                        {
                            var pedidoItemSabor = new PedidoItemProduto
                            {
                                IdProduto = produtoCorreto.Id
                            };
                            itemPedido.Sabores.Add(pedidoItemSabor);
                            // Only positive ids are mapped. A flavour id repeated in the cart
                            // creates two entries, but later extras attach to the last one.
                            if (saborVm.Id > 0) pizzaPorProduto[saborVm.Id] = pedidoItemSabor;
                        }
                    }

                    // ✅ EXTRAS POR SABOR: processa SEQUENCIAL
                    var idsExtrasUsadosPorSabor = new HashSet<int>(
                        (itemCarrinho.ExtrasPorSabor ?? new Dictionary<string, List<ItemPedidoResumoViewModel>>())
                        .SelectMany(kv => kv.Value ?? new List<ItemPedidoResumoViewModel>())
                        .Where(ex => ex.Id > 0)
                        .Select(ex => ex.Id)
                    );

                    // Linking uses each extra's IdSabor, not the dictionary key. An extra is
                    // dropped when it has no positive IdSabor, when its flavour is not in this
                    // item, or when the extra id was not loaded.
                    var extrasPorSaborGarantia = itemCarrinho.ExtrasPorSabor ?? new Dictionary<string, List<ItemPedidoResumoViewModel>>();
                    foreach (var kv in extrasPorSaborGarantia)
                    {
                        var listaExtrasDoSabor = kv.Value ?? new List<ItemPedidoResumoViewModel>();
                        foreach (var extraJson in listaExtrasDoSabor)
                        {
                            var idSaborExtra = extraJson.IdSabor.GetValueOrDefault();
                            if (idSaborExtra <= 0) continue;
                            if (!pizzaPorProduto.TryGetValue(idSaborExtra, out var pedidoItemSaborRef)) continue;
                            if (!extrasMap.TryGetValue(extraJson.Id, out var extraReal)) continue;

                            var quantidadeExtra = 1;
                            // GetUnitPrice supplies the unit price on this path, whereas the combo
                            // path rounds Preco directly. Each extra counts once.
                            var unitExtra = GetUnitPrice(extraJson);
                            var totalExtra = unitExtra * quantidadeExtra;

                            itemPedido.Extras.Add(new PedidoItemExtra
                            {
                                IdExtra = extraReal.Id,
                                IdGrupoExtra = extraReal.IdGrupoExtra,
                                NomeExtra = extraJson.Nome,
                                NomeGrupoExtra = extraReal.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                                Quantidade = quantidadeExtra,
                                ValorUnitario = unitExtra,
                                ValorTotal = totalExtra,
                                EhExtraGeral = false,
                                PedidoItemProduto = pedidoItemSaborRef,
                                NomeSaborVinculado = extraJson.NomeSabor
                            });
                        }
                    }

                    // ✅ Extras GERAIS e Legados
                    var extrasGeraisGarantia = itemCarrinho.ExtrasGerais ?? new List<ItemPedidoResumoViewModel>();
                    var extrasLegadosGarantia = itemCarrinho.Extras ?? new List<ItemPedidoResumoViewModel>();
                    // Detecta se há grupos de Compra Junto dentro dos sabores.
                    bool possuiGruposCompraJunto = (itemCarrinho.ExtrasPorSabor?.Values?.Any(v => (v?.Count ?? 0) > 0) ?? false);

                    // General extras whose ids already appear as per-sabor extras are excluded,
                    // and a repeated general id is kept once, so the same extra is not added twice
                    // to one item.
                    bool possuiExtrasGeraisDeGrupoNormal = extrasGeraisGarantia.Count > 0;
                    if (possuiExtrasGeraisDeGrupoNormal)
                    {
                        var idsGeraisUnicos = extrasGeraisGarantia
                            .Where(e => !idsExtrasUsadosPorSabor.Contains(e.Id))
                            .GroupBy(e => e.Id)
                            .Select(g => g.First());

                        foreach (var extraJson in idsGeraisUnicos)
                        {
                            // Extras that were not loaded are skipped.
                            if (!extrasMap.TryGetValue(extraJson.Id, out var extraReal)) continue;

                            var quantidadeExtra = 1;
                            var unitExtra = GetUnitPrice(extraJson);
                            var totalExtra = unitExtra * quantidadeExtra;

                            itemPedido.Extras.Add(new PedidoItemExtra
                            {
                                IdExtra = extraReal.Id,
                                IdGrupoExtra = extraReal.IdGrupoExtra,
                                NomeExtra = extraJson.Nome,
                                NomeGrupoExtra = extraReal.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                                Quantidade = quantidadeExtra,
                                ValorUnitario = unitExtra,
                                ValorTotal = totalExtra,
                                EhExtraGeral = true,
                                IdPedidoItemProduto = null,
                                NomeSaborVinculado = null
                            });
                        }
                    }

                    // Legacy extras are used only when the line has no general extras and no
                    // non-empty per-sabor list, so they never add to the newer lists. Unlike the
                    // general path, a repeated legacy id becomes one entry per occurrence.
                    if (!possuiExtrasGeraisDeGrupoNormal && !possuiGruposCompraJunto)
                    {
                        foreach (var extraJson in extrasLegadosGarantia)
                        {
                            if (extraJson == null || extraJson.Id <= 0) continue;
                            if (!extrasMap.TryGetValue(extraJson.Id, out var extraReal)) continue;

                            var quantidadeExtra = 1;
                            var unitExtra = GetUnitPrice(extraJson);
                            var totalExtra = unitExtra * quantidadeExtra;

                            itemPedido.Extras.Add(new PedidoItemExtra
                            {
                                IdExtra = extraReal.Id,
                                IdGrupoExtra = extraReal.IdGrupoExtra,
                                NomeExtra = extraJson.Nome,
                                NomeGrupoExtra = extraReal.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                                Quantidade = quantidadeExtra,
                                ValorUnitario = unitExtra,
                                ValorTotal = totalExtra,
                                EhExtraGeral = true,
                                IdPedidoItemProduto = null,
                                NomeSaborVinculado = null
                            });
                        }
                    }

                    // Each line outside the step-combo path yields one order item.
                    pedido.Itens.Add(itemPedido);
                }
                // The items fingerprint needs the finished item tree, so it is computed only after
                // the loop. The repeat check then compares it with stored orders.
                pedido.FingerprintItens = GerarFingerprintItens(pedido);

                // Stays null when the repeat check does not apply, in which case no transaction is
                // started here. Every rollback and commit below is guarded by a null check for
                // that reason.
                IDbContextTransaction? transaction = null;

                // ✅ Regra:
                // Pedido de aplicativo = qualquer Entrega OU Retirada no Balcão.
                var isPedidoAplicativo = isEntrega || (viewModel?.TipoAtendimento == TipoAtendimento.Retirada);
                // Runs only for delivery or counter pickup orders, for companies with the setting
                // on, and when a database context is available. Table and local-consumption orders
                // are not checked.
                if (isPedidoAplicativo && empresa.BloqueiaPedidosRepetidos && _ctx != null)
                {
                    // A configured window of zero or less becomes 360 minutes, and any value is
                    // kept between 1 and 10080 minutes (seven days). For example, 20000 becomes
                    // 10080.
                    var tempoRepetidoMinutos = Math.Clamp(
                        empresa.TempoBloqueioPedidoRepetidoMinutos > 0
                            ? empresa.TempoBloqueioPedidoRepetidoMinutos
                            : 360,
                        1,
                        10080);

                    var limite = DateTime.UtcNow.AddMinutes(-tempoRepetidoMinutos);
                    // Matches the TipoEntrega strings written on the order, because pickup orders
                    // that reach here were built with "retirada".
                    var tipoEntrega = !isEntrega ? "retirada" : "entrega";

                    // The serializable transaction spans the duplicate query, the save and the
                    // destination creation. It is committed only after all three succeed.
                    transaction = await _ctx.Database.BeginTransactionAsync(
                        System.Data.IsolationLevel.Serializable);

                    try
                    {
                        // The database filter narrows to the same company, same TipoEntrega, same
                        // items fingerprint, created inside the window and not in automation
                        // status 2. The address comparison is then done in memory.
                        var pedidosRecentes = await _ctx.Pedidos
                            .AsNoTracking()
                            .Where(x =>
                                x.IdEmpresa == empresa.Id &&
                                x.TipoEntrega == tipoEntrega &&
                                x.FingerprintItens == pedido.FingerprintItens &&
                                x.DataCriacao >= limite &&
                                x.StatusZaldeliaAutomation != 2)
                            .ToListAsync();

                        // A match needs both address fingerprints to be non-blank and equal after
                        // trimming, so an order without an address fingerprint is never treated as
                        // a repeat.
                        var pedidoMesmoEndereco = pedidosRecentes
                            .FirstOrDefault(x =>
                                !string.IsNullOrWhiteSpace(x.FingerprintEndereco) &&
                                !string.IsNullOrWhiteSpace(pedido.FingerprintEndereco) &&
                                x.FingerprintEndereco.Trim() == pedido.FingerprintEndereco.Trim());

                        if (pedidoMesmoEndereco != null)
                        {
                            // Rolls back before returning so the transaction is not left open.
                            await transaction.RollbackAsync();

                            return (
                                false,
                                MensagemPedidoRepetido(pedidoMesmoEndereco.Id, tempoRepetidoMinutos),
                                null
                            );
                        }
                    }
                    catch (DbUpdateException)
                    {
                        // A database update error during the check is reported as a repeated order
                        // without an order id.
                        if (transaction != null)
                            await transaction.RollbackAsync();

                        return (
                            false,
                            MensagemPedidoRepetido(null, tempoRepetidoMinutos),
                            null
                        );
                    }
                }

                try
                {
                    // A null result counts as a failed save, and any open transaction is rolled
                    // back.
                    var pedidoCriado = await _pedidoRepositorio.SalvarPedidoAsync(pedido);

                    if (pedidoCriado == null)
                    {
                        if (transaction != null)
                            await transaction.RollbackAsync();

                        return (
                            false,
                            "Erro ao registrar o pedido.",
                            null
                        );
                    }

                    // Destinations are created before the commit. An exception here reaches the
                    // catch below, which rolls back any open transaction before rethrowing.
                    await _pedidoProcessamentoDestinoNegocio.CriarDestinosDoPedidoAsync(pedidoCriado);

                    if (transaction != null)
                        await transaction.CommitAsync();

                    return (
                        true,
                        "Pedido registrado com sucesso!",
                        pedidoCriado
                    );
                }
                catch
                {
                    if (transaction != null)
                        await transaction.RollbackAsync();
                    // Rethrows so the outer catch logs the error and returns the generic failure.
                    throw;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Erro ao registrar pedido");
                return (false, "Erro ao registrar o pedido.", null);
            }
        }
    }
}
