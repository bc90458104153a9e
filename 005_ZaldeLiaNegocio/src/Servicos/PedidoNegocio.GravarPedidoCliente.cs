/*
 * Turns a customer's cart, submitted through a company's public page identified by slug, into a
 * saved order. The company is resolved first. For manual addresses, a matching stored address is
 * reused or a new one is saved. The cart is then checked for emptiness and for combos that are no
 * longer available. All products and extras are loaded in two batched lookups, fees and totals are
 * computed, and a Pedido is built with one PedidoItem per cart entry, each carrying its flavors
 * and extras. Only the final save and destination setup sit inside a try, and failures come back
 * as a false flag with a message and a null order.
 */
using ZaldeLia.Dados.Repositorios.Interfaces;
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.ExtraPagamento;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Negocio.Interface;
using ZaldeLia.Core;
using ZaldeLia.Core.ViewModels;
using Microsoft.Extensions.Logging;

namespace ZaldeLia.Negocio.Servicos;

public partial class PedidoNegocio : IPedidoNegocio
{
    /// <summary>
    /// Returns (sucesso, mensagem, pedido); validation failures return early with a user-facing
    /// message before anything is written to the order table.
    /// </summary>
    public async Task<(bool sucesso, string mensagem, Pedido? pedido)> GravarPedidoClienteRenvotecAsync(string slug, ModalPedidoViewModel viewModel)
    {
        var empresaSlug = await _empresaNegocio.BuscarEmpresaPorSlugAsync(slug);
        // An unknown slug, or a lookup result without an Empresa, stops processing here.
        if (empresaSlug?.Empresa == null) return (false, "Empresa não encontrada.", null);
        var empresa = empresaSlug.Empresa;

        var endereco = viewModel.Endereco;
        var pagamento = viewModel.Pagamento;
        var itens = viewModel.Itens;

        // Either signal is enough to treat the address as manual: a Provider equal to "MANUAL" in
        // any letter case, or ModoEndereco set to Manual.
        var ehManual =
            endereco?.Provider?.Equals("MANUAL", StringComparison.OrdinalIgnoreCase) == true
            || endereco?.ModoEndereco == ModoEndereco.Manual;

        int? idEnderecoManual = null;
        if (ehManual)
        {
            var cep = endereco?.CEP;
            // Searches for a stored manual address of this company with the same values, trimmed
            // the same way as the record built below, so a lookup and a later save agree; a blank
            // complement becomes null so that "   " and null match.
            var enderecoExistente = await pedidoRepositorio.BuscarEnderecoManualIgualAsync(
                empresa.Id,
                endereco?.Endereco?.Trim(),
                endereco?.Numero?.Trim(),
                string.IsNullOrWhiteSpace(endereco?.Complemento) ? null : endereco!.Complemento!.Trim(),
                endereco?.Bairro?.Trim(),
                endereco?.Cidade?.Trim(),
                endereco?.Estado?.Trim(),
                cep?.Trim(),
                endereco?.Latitude,
                endereco?.Longitude
            );

            if (enderecoExistente != null) idEnderecoManual = enderecoExistente.Id;
            else
            {
                // A new record gets Provider "MANUAL" and IsVerified true when the view model
                // leaves them null.
                var manual = new EnderecoManual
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

                var salvo = await pedidoRepositorio.SalvarEnderecoManualAsync(manual);
                idEnderecoManual = salvo.Id;
            }
        }

        // This check runs after the manual address has been resolved or saved, so the address step
        // happens even for an empty cart.
        if (itens == null || !itens.Any()) return (false, "Carrinho vazio.", null);

        // Only combo entries with a positive IdCombo are checked, against the current UTC time;
        // the first unavailable combo rejects the whole order, and its message uses NomeCombo or
        // falls back to NomeGrupo.
        foreach (var item in itens.Where(x => x.EhCombo && x.IdCombo.HasValue && x.IdCombo.Value > 0))
        {
            var comboAindaOperando = await _comboDisponibilidadeService.EstaDisponivelAgoraAsync(
                empresa.Id,
                item.IdCombo!.Value,
                DateTime.UtcNow);

            if (!comboAindaOperando)
            {
                var nomeCombo = !string.IsNullOrWhiteSpace(item.NomeCombo) ? item.NomeCombo : item.NomeGrupo;
                return (false, $"O combo '{nomeCombo}' não está mais disponível. Remova-o do carrinho para continuar.", null);
            }
        }

        // The stored payment name falls back from FormaPagamentoNome to MetodoPagamento to an
        // empty string; the third-party code uses the same fallback after its own field.
        var tipoPagamento = pagamento?.FormaPagamentoNome ?? pagamento?.MetodoPagamento ?? string.Empty;
        var codigoTerceiroPagamento = pagamento?.FormaPagamentoCodigoTerceiro ?? pagamento?.MetodoPagamento ?? string.Empty;

        // Positive, distinct flavor ids from every cart entry are gathered so all products load in
        // one query.
        var idsNecessarios = itens
            .SelectMany(i => i.Sabores ?? Enumerable.Empty<ItemPedidoResumoViewModel>())
            .Select(s => s.Id)
            .Where(id => id > 0)
            .Distinct()
            .ToList();

        // Extra ids come from three sources (ExtrasGerais, the ExtrasPorSabor lists and Extras).
        // These queries are lazy and are only materialized when merged and de-duplicated below.
        var extraIds = itens
            .SelectMany(i => i.ExtrasGerais ?? new List<ItemPedidoResumoViewModel>())
            .Select(e => e.Id)
            .Where(id => id > 0);

        var idSaboresExtra = itens
            .SelectMany(i => i.ExtrasPorSabor?.Values ?? Enumerable.Empty<List<ItemPedidoResumoViewModel>>())
            .SelectMany(lista => lista)
            .Select(e => e.Id)
            .Where(id => id > 0);

        var idExtras = itens
            .SelectMany(i => i.Extras ?? new List<ItemPedidoResumoViewModel>())
            .Select(e => e.Id)
            .Where(id => id > 0);

        var extraIdsCompletos = extraIds.Concat(idSaboresExtra).Concat(idExtras).Distinct().ToList();

        // Both results are dictionaries keyed by id; ids absent from them make the base-flavor
        // check fail or cause the entry to be skipped later.
        var produtosCompletos = await pedidoRepositorio.BuscarProdutosComGrupoAsync(idsNecessarios);
        var extrasCompletos = await pedidoRepositorio.BuscarExtrasComGrupoAsync(extraIdsCompletos);

        // One timestamp is used for both DataPedido and DataCriacao so they are identical.
        var agora = DateTime.UtcNow;

        // The subtotal is the sum of the totals sent by the client and is not recomputed from
        // product prices.
        var subtotal = itens.Sum(i => i.Total);
        // viewModel.Pagamento and pagamento are the same object, so the order is: the payment's
        // discount, then DescontoCupom, then zero.
        var valorDesconto = viewModel?.Pagamento?.ValorDescontoAplicado
                            ?? pagamento?.ValorDescontoAplicado
                            ?? viewModel?.DescontoCupom
                            ?? 0m;

        // Delivery is chosen when the payment says "entrega" (any case) or the attendance type is
        // Entrega.
        var ehEntrega = string.Equals(pagamento?.EntregaOuRetirada, "entrega", StringComparison.OrdinalIgnoreCase)
                        || viewModel.TipoAtendimento == TipoAtendimento.Entrega;

        // The delivery fee applies only to delivery, and a negative value is clamped to zero.
        var taxaEntrega = 0m;
        if (ehEntrega)
        {
            taxaEntrega = viewModel.TaxaEntrega;
            if (taxaEntrega < 0) taxaEntrega = 0m;
        }

        // A positive fixed fee wins over a percentage. A percentage is applied to the subtotal and
        // rounded to cents away from zero, e.g. 3% of 45.50 is 1.365, which becomes 1.37.
        var taxaFormaPagamento = 0m;
        if (pagamento?.ValorTaxaFormaPagamento is decimal taxaFixa && taxaFixa > 0)
            taxaFormaPagamento = taxaFixa;
        else if (pagamento?.TaxaFormaPagamentoPercentual is decimal percentual && percentual > 0)
            taxaFormaPagamento = Math.Round(subtotal * (percentual / 100m), 2, MidpointRounding.AwayFromZero);

        // The total is floored at zero, e.g. 50 + 8 delivery + 0 fee − 60 discount gives 0.
        // Address fields are copied untrimmed, unlike the manual address record. A non-delivery
        // order is "consumo_local" for ConsumoLocal and "retirada" otherwise.
        var novoPedido = new Pedido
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
            IdEnderecoManual = idEnderecoManual,
            IdMesa = viewModel.IdMesa,
            FormaPagamento = tipoPagamento,
            CodigoTerceiroFormaPagamento = codigoTerceiroPagamento,
            QuerTroco = pagamento?.SolicitaTroco ?? false,
            ValorTroco = pagamento?.ValorTroco,
            TipoEntrega = ehEntrega ? "entrega" : viewModel.TipoAtendimento == TipoAtendimento.ConsumoLocal ? "consumo_local" : "retirada",
            ValorTaxaEntrega = taxaEntrega,
            ValorTaxaFormaPagamento = taxaFormaPagamento,
            ValorTotal = Math.Max(0, subtotal + taxaEntrega + taxaFormaPagamento - valorDesconto),
            ValorDescontoAplicado = valorDesconto,
            IdCupomDesconto = (viewModel?.Pagamento?.IdCupomDesconto ?? pagamento?.IdCupomDesconto),
            Observacoes = null,
            StatusZaldeliaAutomation = 1,
            IdUsuarioCriacao = 1,
            DataPedido = agora,
            DataCriacao = agora,
            Itens = new List<PedidoItem>()
        };

        // Logs timestamps in round-trip "o" format next to the company's time zone id, for
        // comparing UTC storage with local time.
        _logger.LogInformation(
            "Criando pedido cliente. UtcNow={UtcNow:o} DataPedido={DataPedido:o} DataCriacao={DataCriacao:o} TimeZoneEmpresa={TimeZone}",
            agora,
            novoPedido.DataPedido,
            novoPedido.DataCriacao,
            empresa.TimeZoneId);

        // Each cart entry becomes one PedidoItem. Its first flavor is the base, and if that flavor
        // is missing or was not loaded, the whole order is rejected before anything is saved.
        foreach (var dia in itens)
        {
            var saborBase = dia.Sabores?.FirstOrDefault();
            if (saborBase == null || !produtosCompletos.TryGetValue(saborBase.Id, out var prodCompleto))
                return (false, "Item do carrinho inválido (sabor base não encontrado).", null);

            // Group data is collected per loaded flavor, so an item mixing flavors from several
            // groups keeps all of them.
            var gruposInfo = new List<(int idGrupo, string? nome, string? codigoTerceiro, string? agrupamento)>();
            foreach (var sabor in dia.Sabores ?? new List<ItemPedidoResumoViewModel>())
            {
                if (!produtosCompletos.TryGetValue(sabor.Id, out var produtoCompleto)) continue;
                var grupo = produtoCompleto.Grupo;
                gruposInfo.Add((produtoCompleto.IdGrupo, grupo?.Nome, grupo?.CodigoTerceiro, grupo?.Agrupamento));
            }

            // Distinct non-blank group names are joined with " - ", e.g. halves from "Pizzas" and
            // "Doces" give "Pizzas - Doces". When none exist, the base product's group name or
            // "Grupo" is used.
            var nomesGruposConcat = string.Join(" - ", gruposInfo.Select(x => x.nome).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct());
            if (string.IsNullOrWhiteSpace(nomesGruposConcat))
                nomesGruposConcat = (prodCompleto.Grupo?.Nome ?? "Grupo");

            // The first non-blank grouping code is kept, while distinct third-party group codes
            // are joined with ";".
            var codigoAgrupamento = gruposInfo.Select(x => x.agrupamento).FirstOrDefault(a => !string.IsNullOrWhiteSpace(a));
            var codigosTerceiroGrupos = string.Join(";", gruposInfo.Select(x => x.codigoTerceiro).Where(c => !string.IsNullOrWhiteSpace(c)).Distinct());

            // The unit value is the total divided by the quantity (treated as at least 1), rounded
            // to cents: 25.00 for 3 units gives 8.33. Observations become "" when allowed but
            // absent, and null when the item does not allow them.
            var itemEntidade = new PedidoItem
            {
                IdGrupo = prodCompleto.IdGrupo,
                NomeGrupo = nomesGruposConcat,
                IdDivisao = dia.IdDivisao,
                IdTamanho = dia.IdTamanho,
                NomeTamanho = dia.NomeTamanho,
                Quantidade = dia.Quantidade,
                ValorUnitario = Math.Round(dia.Total / Math.Max(1, dia.Quantidade), 2, MidpointRounding.AwayFromZero),
                ValorTotal = dia.Total,
                Observacoes = dia.PermiteObservacoes ? (dia.Observacoes ?? "") : null,
                IdGruposConcat = dia.IdGruposConcat,
                CodigoAgrupamento = codigoAgrupamento,
                CodigoTerceiroGrupos = codigosTerceiroGrupos,
                Sabores = new List<PedidoItemProduto>(),
                Extras = new List<PedidoItemExtra>()
            };

            // Maps product id to its link entity so per-flavor extras can point at the same
            // PedidoItemProduto instance; a repeated flavor id adds two links but the map keeps
            // the last one.
            var saboresMap = new Dictionary<int, PedidoItemProduto>();
            foreach (var saborVm in dia.Sabores ?? new List<ItemPedidoResumoViewModel>())
            {
                if (!produtosCompletos.TryGetValue(saborVm.Id, out var prodCompletoSabor)) continue;
                var rel = new PedidoItemProduto { IdProduto = prodCompletoSabor.Id };
                itemEntidade.Sabores.Add(rel);
                if (saborVm.Id > 0) saboresMap[saborVm.Id] = rel;
            }

            // Ids already used as per-flavor extras are excluded from the general extras below, so
            // the same extra is not recorded twice on the item.
            var idsExtrasUsadosPorSabor = new HashSet<int>(
                (dia.ExtrasPorSabor ?? new Dictionary<string, List<ItemPedidoResumoViewModel>>())
                .SelectMany(kv => kv.Value ?? new List<ItemPedidoResumoViewModel>())
                .Where(ex => ex.Id > 0)
                .Select(ex => ex.Id)
            );

            // A per-flavor extra is attached only when its IdSabor is positive, matches a flavor
            // of this item and the extra was loaded; otherwise it is silently dropped.
            foreach (var kv in dia.ExtrasPorSabor ?? new Dictionary<string, List<ItemPedidoResumoViewModel>>())
            {
                foreach (var extraSabor in (kv.Value ?? new List<ItemPedidoResumoViewModel>()))
                {
                    if (extraSabor.IdSabor.HasValue && extraSabor.IdSabor.Value > 0 && saboresMap.TryGetValue(extraSabor.IdSabor.Value, out var relSabor))
                    {
                        if (!extrasCompletos.TryGetValue(extraSabor.Id, out var extraCompleto)) continue;
                        var qtd = GetQty(extraSabor);
                        var valorUnit = GetUnitPrice(extraSabor);
                        // The line total is unit price times quantity, without rounding.
                        var valorTotal = valorUnit * qtd;

                        // The flavor link is set through the navigation property because the link
                        // row has no id until the order is saved.
                        itemEntidade.Extras.Add(new PedidoItemExtra
                        {
                            IdExtra = extraCompleto.Id,
                            IdGrupoExtra = extraCompleto.IdGrupoExtra,
                            NomeExtra = extraSabor.Nome,
                            NomeGrupoExtra = extraCompleto.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                            Quantidade = qtd,
                            ValorUnitario = valorUnit,
                            ValorTotal = valorTotal,
                            EhExtraGeral = false,

                            PedidoItemProduto = relSabor,
                            NomeSaborVinculado = extraSabor.NomeSabor
                        });
                    }
                }
            }

            // True when at least one per-flavor list is non-empty; it decides whether the Extras
            // fallback below is used.
            var temExtrasPorSabor = (dia.ExtrasPorSabor?.Values?.Any(v => (v?.Count ?? 0) > 0) == true);

            // Se o item possui extras por sabor, NÃO replicar os extras gerais em nenhum sabor.
            if ((dia.ExtrasGerais?.Count ?? 0) > 0)
            {
                // Null entries, non-positive ids and ids already used per flavor are removed, and
                // repeated ids keep only their first occurrence.
                var gerais = dia.ExtrasGerais!
                    .Where(e => e != null && e.Id > 0 && !idsExtrasUsadosPorSabor.Contains(e.Id))
                    .GroupBy(e => e.Id)
                    .Select(g => g.First());
                foreach (var extraGeral in gerais)
                {
                    if (!extrasCompletos.TryGetValue(extraGeral.Id, out var extraCompleto)) continue;
                    var qtd = GetQty(extraGeral);
                    var valorUnit = GetUnitPrice(extraGeral);
                    var valorTotal = valorUnit * qtd;

                    itemEntidade.Extras.Add(new PedidoItemExtra
                    {
                        IdExtra = extraCompleto.Id,
                        IdGrupoExtra = extraCompleto.IdGrupoExtra,
                        NomeExtra = extraGeral.Nome,
                        NomeGrupoExtra = extraCompleto.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                        Quantidade = qtd,
                        ValorUnitario = valorUnit,
                        ValorTotal = valorTotal,
                        EhExtraGeral = true,

                        IdPedidoItemProduto = null,
                        NomeSaborVinculado = null
                    });
                }
            }

            // Extras is a fallback source used only when ExtrasGerais is empty or null and there
            // are no per-flavor extras; a non-empty ExtrasGerais whose entries were all filtered
            // out still disables it.
            if (!(dia.ExtrasGerais?.Count > 0) && !temExtrasPorSabor)
            {
                foreach (var extraGeral in (dia.Extras ?? new List<ItemPedidoResumoViewModel>()))
                {
                    if (extraGeral == null || extraGeral.Id <= 0) continue;
                    if (!extrasCompletos.TryGetValue(extraGeral.Id, out var extraCompleto)) continue;
                    var qtd = GetQty(extraGeral);
                    var valorUnit = GetUnitPrice(extraGeral);
                    var valorTotal = valorUnit * qtd;

                    itemEntidade.Extras.Add(new PedidoItemExtra
                    {
                        IdExtra = extraCompleto.Id,
                        IdGrupoExtra = extraCompleto.IdGrupoExtra,
                        NomeExtra = extraGeral.Nome,
                        NomeGrupoExtra = extraCompleto.GrupoExtra?.NomeGrupoExtra ?? "Grupo Extra",
                        Quantidade = qtd,
                        ValorUnitario = valorUnit,
                        ValorTotal = valorTotal,
                        EhExtraGeral = true,

                        IdPedidoItemProduto = null,
                        NomeSaborVinculado = null
                    });
                }
            }

            novoPedido.Itens.Add(itemEntidade);
        }

        // Only the save and destination setup are guarded. An exception in
        // CriarOuReativarDestinosDoPedidoAsync also returns the failure tuple, even though the
        // order was already saved by then.
        try
        {
            var pedidoSalvo = await pedidoRepositorio.SalvarPedidoAsync(novoPedido);
            // A null result from the repository is reported with the same message as an exception.
            if (pedidoSalvo == null) return (false, "Erro ao registrar o pedido.", null);
            // Runs only after the save so that the generated order id exists.
            await CriarOuReativarDestinosDoPedidoAsync(empresa.Id, pedidoSalvo.Id);
            return (true, "Pedido registrado com sucesso!", pedidoSalvo);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao registrar pedido");
            return (false, "Erro ao registrar o pedido.", null);
        }
    }
}
