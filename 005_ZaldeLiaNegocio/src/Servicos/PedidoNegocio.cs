/*
 * Handles order items and draft orders for a company-scoped order service: saving or editing an
 * item along with its flavors and extras, removing an item, creating a draft order with normalized
 * customer data and defaults, and checking a cash register code. Every query filters by the user's
 * IdEmpresa, so an id belonging to another company is reported as not found. The item methods
 * stage all changes on the shared _ctx and commit them with one SaveChangesAsync at the end.
 * Errors come back as a success flag plus a message instead of an exception.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Core.ViewModels.PedidoItemVM;
using ZaldeLia.Core.Util;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Atendimento;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Negocio.Servicos
{
    public partial class PedidoNegocio : IPedidoNegocio
    {
        /// <summary>
        /// Takes the unit and total values as given and does not recompute them, while extra prices
        /// come from the extras service. The order total is then recalculated from every item,
        /// including the one being saved.
        /// </summary>
        public async Task<(bool Sucesso, string Mensagem)> SalvarOuAtualizarItemAsync(
    Usuario usuario,
    PedidoItemFormViewModel vm,
    decimal valorUnitario,
    decimal valorTotal)
        {
            // Any exception, such as a database failure on save, is caught below and returned as a
            // message.
            try
            {
                // ✅ 1) Busca o pedido e valida segurança multi-tenant
                Pedido? pedido = await _ctx.Pedidos
                    .Include(p => p.Itens)
                    .ThenInclude(i => i.Sabores)
                    .Include(p => p.Itens)
                    .ThenInclude(i => i.Extras)
                    .FirstOrDefaultAsync(p =>
                        p.IdEmpresa == usuario.IdEmpresa &&
                        p.Id == vm.IdPedido);

                // A wrong company or a missing order id both give the same message.
                if (pedido == null)
                    return (false, "Pedido não encontrado.");

                // ✅ 2) Editar (existente) ou criar (novo)
                PedidoItem? item;

                // An id greater than zero selects edit mode, while null, zero or a negative id
                // creates a new item.
                if (vm.IdPedidoItem.HasValue && vm.IdPedidoItem > 0)
                {
                    // The search runs only within this order's loaded items, so an item id from
                    // another order is rejected.
                    item = pedido.Itens.FirstOrDefault(x => x.Id == vm.IdPedidoItem.Value);
                    if (item == null)
                        return (false, "Item não encontrado.");

                    // ✅ limpa sabores/extras
                    _ctx.PedidoItemProdutos.RemoveRange(item.Sabores ?? new List<PedidoItemProduto>());
                    _ctx.PedidoItemExtras.RemoveRange(item.Extras ?? new List<PedidoItemExtra>());

                    item.Sabores = new List<PedidoItemProduto>();
                    item.Extras = new List<PedidoItemExtra>();
                }
                else
                {
                    // Adding the new item to the order's collection lets EF insert it under this
                    // order on save.
                    item = new PedidoItem
                    {
                        Sabores = new List<PedidoItemProduto>(),
                        Extras = new List<PedidoItemExtra>()
                    };
                    pedido.Itens.Add(item);
                }

                // =========================
                // ✅ 3) Preenche item
                // =========================
                item.IdGrupo = vm.IdGrupo ?? 0;
                item.IdTamanho = vm.IdTamanho;
                item.IdDivisao = vm.IdDivisao;

                // A zero or negative quantity is stored as 1, for example -3 becomes 1.
                item.Quantidade = vm.Quantidade <= 0 ? 1 : vm.Quantidade;
                // Blank notes are stored as null, and other notes are trimmed.
                item.Observacoes = string.IsNullOrWhiteSpace(vm.Observacoes) ? null : vm.Observacoes.Trim();

                // totais
                item.ValorUnitario = valorUnitario;
                // Stored exactly as passed in, with no check against unit value times quantity.
                item.ValorTotal = valorTotal;

                // ✅ 4) Sabores (snapshot)
                var idsProdutos = (vm.ProdutosSelecionados ?? new List<int>())
                    .Where(x => x > 0)
                    .Distinct()
                    .ToList();

                // This return comes before SaveChangesAsync, so the changes made above are not
                // saved in this call.
                if (idsProdutos.Count == 0)
                    return (false, "Selecione ao menos 1 sabor.");

                // Builds the item's name from the groups of the selected products, counting only
                // products owned by the company, and drops blank group names and repeats after
                // trimming.
                var nomesSabores = await _ctx.Produtos
                    .AsNoTracking()
                    .Where(p => p.IdEmpresa == usuario.IdEmpresa && idsProdutos.Contains(p.Id))
                    .Join(_ctx.Grupos.AsNoTracking(),
                          p => p.IdGrupo,
                          g => g.Id,
                          (p, g) => g.Nome)
                    .Where(n => !string.IsNullOrWhiteSpace(n))
                    .Select(n => n.Trim())
                    .Distinct()
                    .ToListAsync();

                // If no group name is found you get "—", one name is used as is, and several are
                // joined, for example "Pizza - Doce".
                item.NomeGrupo = nomesSabores.Count switch
                {
                    0 => "—",
                    1 => nomesSabores[0],
                    _ => string.Join(" - ", nomesSabores)
                };

                item.NomeTamanho = null;

                // Maps each product id to its new flavor row so that extras can be linked to a
                // specific flavor below.
                var pipByProdutoId = new Dictionary<int, PedidoItemProduto>();
                foreach (var idProd in idsProdutos)
                {
                    var sabor = new PedidoItemProduto { IdProduto = idProd };
                    item.Sabores.Add(sabor);
                    pipByProdutoId[idProd] = sabor;
                }

                // ✅ 5) Extras (snapshot com AGRUPADOR)
                var extrasSel = (vm.ExtrasSelecionados ?? new List<PedidoItemExtraSelViewModel>())
                    .Where(x => x.IdExtra > 0)
                    .ToList();

                // Selections with IdExtra of zero or less are dropped, and with none left the item
                // keeps an empty extras list.
                if (extrasSel.Count > 0)
                {
                    var idsExtras = extrasSel.Select(x => x.IdExtra).Distinct().ToList();

                    // Prices come from this lookup for the chosen size, not from the view model,
                    // and a null result is treated as an empty list.
                    var extrasDto = await _produtoItemNegocio
                        .BuscarExtrasPorIdsComValorTamanhoAsync(usuario.IdEmpresa, idsExtras, vm.IdTamanho) ?? new List<ExtraCalcDto>();

                    // Keeping only the first DTO for each IdExtra stops ToDictionary from throwing
                    // on duplicate keys.
                    var extrasByExtraId = extrasDto
                        .GroupBy(e => e.IdExtra)
                        .Select(g => g.First())
                        .ToDictionary(x => x.IdExtra, x => x);

                    // The loop runs over the raw selections, not the distinct ids, so one extra
                    // selected twice produces two lines.
                    foreach (var ex in extrasSel)
                    {
                        // One unknown extra aborts the whole save before anything is saved.
                        if (!extrasByExtraId.TryGetValue(ex.IdExtra, out var dto))
                            return (false, $"Extra inválido: #{ex.IdExtra}");

                        // Quantity is at least 1, for example a value of 2.50 and a quantity of 3
                        // gives a total of 7.50.
                        var qtdEx = Math.Max(1, ex.Quantidade);
                        var valorUnit = dto.Valor;
                        var valorTotalEx = valorUnit * qtdEx;

                        PedidoItemProduto? pipVinculado = null;
                        // A linked product id that is not among the selected flavors leaves
                        // pipVinculado null.
                        if (ex.IdProdutoVinculado.HasValue)
                            pipByProdutoId.TryGetValue(ex.IdProdutoVinculado.Value, out pipVinculado);

                        // An extra with no matching flavor counts as a general extra for the whole
                        // item.
                        bool ehExtraGeral = (pipVinculado == null);

                        // The flavor is linked through the navigation property with a null foreign
                        // key, so EF fills in the key when it inserts the flavor and the extra
                        // together.
                        item.Extras.Add(new PedidoItemExtra
                        {
                            IdExtra = dto.IdExtra,

                            // ✅ snapshot do grupo/agrupador
                            IdGrupoExtra = dto.IdGrupoExtra,
                            NomeGrupoExtra = dto.NomeGrupoExtra?.Trim() ?? "Grupo Extra",

                            NomeExtra = dto.Nome?.Trim() ?? "Extra",
                            Quantidade = qtdEx,

                            ValorUnitario = valorUnit,
                            ValorTotal = valorTotalEx,

                            EhExtraGeral = ehExtraGeral,

                            PedidoItemProduto = pipVinculado,

                            IdPedidoItemProduto = null,
                            NomeSaborVinculado = null
                        });
                    }
                }

                // Sums every item in the collection, for example items of 30.00 and 12.50 give
                // 42.50.
                pedido.ValorTotal = pedido.Itens.Sum(i => i.ValorTotal);

                // One save commits the removals, the item, its flavors, its extras and the new
                // order total together.
                await _ctx.SaveChangesAsync();

                return (true, "Item salvo com sucesso!");
            }
            catch (Exception ex)
            {
                // Returns the inner exception's message when there is one, since it usually holds
                // the database error.
                return (false, ex.InnerException?.Message ?? ex.Message);
            }
        }

        public async Task<(bool Sucesso, string Mensagem)> RemoverItemAsync(Usuario usuario, int idPedido, int idPedidoItem)
        {
            try
            {
                // The company is checked through the Pedido navigation, and the item must belong
                // to the given order.
                var item = await _ctx.PedidoItens
                    .Include(i => i.Sabores)
                    .Include(i => i.Extras)
                    .FirstOrDefaultAsync(i =>
                        i.Pedido.IdEmpresa == usuario.IdEmpresa &&
                        i.IdPedido == idPedido &&
                        i.Id == idPedidoItem);

                if (item == null)
                    return (false, "Item não encontrado.");

                // Child rows are removed explicitly along with the item itself.
                _ctx.PedidoItemProdutos.RemoveRange(item.Sabores ?? new List<PedidoItemProduto>());
                _ctx.PedidoItemExtras.RemoveRange(item.Extras ?? new List<PedidoItemExtra>());
                _ctx.PedidoItens.Remove(item);

                // The removed item may still appear in this collection until the save, so the sum
                // below excludes it by id, for example items of 30 and 12 minus the 12 give 30.
                var pedido = await _ctx.Pedidos
                    .Include(p => p.Itens)
                    .FirstOrDefaultAsync(p => p.IdEmpresa == usuario.IdEmpresa && p.Id == idPedido);
                // If the order is not found, its total is left unchanged, but the item is still
                // deleted.
                if (pedido != null)
                    pedido.ValorTotal = pedido.Itens.Where(i => i.Id != item.Id).Sum(i => i.ValorTotal);

                await _ctx.SaveChangesAsync();
                return (true, "Item removido com sucesso!");
            }
            catch (Exception ex)
            {
                // Unlike the other methods, only the outer exception message is returned here.
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Picks the first enabled mode in fixed order: pickup, then dine-in, then delivery, and
        /// returns null when none is enabled.
        /// </summary>
        private static string? EscolherTipoEntregaPadrao(EmpresaContratante emp)
        {
            if (emp.PermiteRetirada) return "retirada";
            if (emp.PermiteConsumoLocal) return "consumo_local";
            if (emp.PermiteEntrega) return "entrega";
            return null;
        }

        /// <summary>
        /// Validates and normalizes the customer data, then fills in company defaults and zeroed
        /// totals and saves the order, returning the new id for item entry.
        /// </summary>
        public async Task<(bool Sucesso, string Mensagem, int IdPedido)> CriarPedidoRascunhoAsync(Usuario usuario, Pedido pedido)
        {
            try
            {
                if (usuario == null || usuario.IdEmpresa <= 0)
                    return (false, "Usuário inválido.", 0);

                if (pedido == null)
                    return (false, "Pedido inválido.", 0);

                // =========================
                // ✅ 1) TELEFONE OBRIGATÓRIO (sempre)
                // =========================
                if (string.IsNullOrWhiteSpace(pedido.NomeCliente))
                    return (false, "Informe o nome do cliente.", 0);

                if (string.IsNullOrWhiteSpace(pedido.TelefoneCliente))
                    return (false, "Informe o telefone do cliente.", 0);

                // Needs at least 10 digits after stripping formatting, for example "(11)
                // 9876-5432" gives 10 digits and passes.
                var digits = TelefoneUtil.OnlyDigits(pedido.TelefoneCliente);
                if (digits.Length < 10)
                    return (false, "Telefone inválido. Informe com DDD.", 0);

                // ✅ Salva no padrão formatado
                pedido.TelefoneCliente = TelefoneUtil.FormatPhoneBr(digits);

                // =========================
                // ✅ 2) CPF OPCIONAL (somente na nota)
                // =========================
                if (!pedido.CpfNaNota)
                {
                    // não quer no cupom -> NÃO salva CPF
                    pedido.CpfCliente = null;
                }
                else
                {
                    // The CPF is kept only when the customer asked for it on the receipt and it
                    // has exactly 11 digits, and a blank CPF is saved as null.
                    if (!string.IsNullOrWhiteSpace(pedido.CpfCliente))
                    {
                        var cpfDigits = TelefoneUtil.OnlyDigits(pedido.CpfCliente);
                        if (cpfDigits.Length != 11)
                            return (false, "CPF inválido (precisa ter 11 dígitos).", 0);

                        // ✅ Salva padrão formatado
                        pedido.CpfCliente = CpfUtil.FormatCpf(cpfDigits);
                    }
                    else
                    {
                        pedido.CpfCliente = null;
                    }
                }

                // =========================
                // ✅ 3) Seleção automática do tipo de atendimento
                // =========================
                var emp = await _empresaRepositorio.BuscarPorIdAsync(usuario.IdEmpresa);
                if (emp == null)
                    return (false, "Empresa não encontrada.", 0);

                // Overwrites any TipoEntrega sent by the caller.
                var tipoEntregaPadrao = EscolherTipoEntregaPadrao(emp);
                if (tipoEntregaPadrao == null)
                    return (false, "Nenhum tipo de atendimento está habilitado (Entrega/Retirada/Consumo Local).", 0);

                pedido.TipoEntrega = tipoEntregaPadrao;

                // =========================
                // ✅ 4) Normaliza mesa
                // =========================
                if (pedido.IdMesa.HasValue && pedido.IdMesa.Value <= 0)
                    pedido.IdMesa = null;

                // =========================
                // ✅ 5) Seleciona forma padrão (mais prioritária)
                // =========================
                var formas =
                    (await _formaPagamento.BuscarFormasDisponiveisParaLojaAsync(usuario.IdEmpresa, false, true)).Item1;

                // The method with the lowest Ordem wins, and a null or empty list falls back to
                // "Dinheiro", with the external code falling back to the payment name.
                var formaPadrao = (formas ?? Enumerable.Empty<FormaPagamento>())
                    .OrderBy(f => f.Ordem)
                    .FirstOrDefault();

                pedido.FormaPagamento = formaPadrao?.Nome ?? "Dinheiro";
                pedido.CodigoTerceiroFormaPagamento = formaPadrao?.CodigoTerceiro ?? pedido.FormaPagamento;

                // =========================
                // ✅ 6) Regras finais de criação
                // =========================
                pedido.IdEmpresa = usuario.IdEmpresa;

                // Origem:
                // - Funcionario (garçom) => 4
                // - operador (sistema)   => 2
                pedido.Origem = (usuario.Tipo == TipoUsuario.Funcionario)
                    ? OrigemPedido.BalcaoAuto
                    : OrigemPedido.PDV;

                // One timestamp is used for both DataPedido and DataCriacao, so the two always
                // match.
                var agoraUtc = DateTime.UtcNow;
                pedido.DataPedido = agoraUtc;

                pedido.Status = "ABERTO";
                pedido.StatusZaldeliaAutomation = 3;

                // Totals start at zero because items are added later, and each item save
                // recalculates ValorTotal.
                pedido.ValorTotal = 0m;
                pedido.ValorDescontoAplicado = 0m;
                pedido.ValorTaxaEntrega = 0m;
                pedido.ValorTaxaFormaPagamento = 0m;
                pedido.QuerTroco = false;
                pedido.ValorTroco = 0m;

                pedido.DataCriacao = agoraUtc;
                pedido.IdUsuarioCriacao = usuario.Id;

                // A DELIVERY order is changed here to MESA when the user type's name contains
                // "garcom", and to BALCAO otherwise.
                if (pedido.TipoPedido == TipoPedido.DELIVERY)
                {
                    var ehGarcom = usuario.Tipo.ToString().ToLowerInvariant().Contains("garcom");
                    pedido.TipoPedido = ehGarcom ? TipoPedido.MESA : TipoPedido.BALCAO;
                }

                var pedidoSalvo = await pedidoRepositorio.SalvarPedidoAsync(pedido);

                // A null result or an id of zero or less counts as a failed save.
                if (pedidoSalvo == null || pedidoSalvo.Id <= 0)
                    return (false, "Não foi possível criar o pedido.", 0);

                return (true, "Pedido criado. Agora você pode editar e adicionar itens.", pedidoSalvo.Id);
            }
            catch (Exception ex)
            {
                return (false, ex.InnerException?.Message ?? ex.Message, 0);
            }
        }

        public async Task<(bool Ok, EmpresaCaixa? Caixa, string Erro)>
    ValidarCaixaAutomationAsync(int idEmpresa, string codigoCaixa)
        {
            // A null code becomes an empty string before trimming.
            codigoCaixa = (codigoCaixa ?? "").Trim();

            // ✅ MUITO IMPORTANTE:
            // se NÃO veio código (nula/vazio/branco),
            // o pedido segue normal (nula)
            if (string.IsNullOrWhiteSpace(codigoCaixa))
                return (true, (EmpresaCaixa?)null, string.Empty);

            // The code must match the trimmed value exactly and belong to the company, and the
            // register must be active and use automation; AsNoTracking means the returned entity
            // is not tracked by _ctx.
            var caixa = await _ctx.EmpresaCaixas
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.IdEmpresa == idEmpresa &&
                    x.Codigo == codigoCaixa &&
                    x.Ativo &&
                    x.UsaAutomation);

            // One message covers every failure, so it cannot tell a missing register from an
            // inactive one.
            if (caixa == null)
                return (false, (EmpresaCaixa?)null, $"Caixa '{codigoCaixa}' não encontrado, inativo ou sem uso no automation.");

            return (true, caixa, string.Empty);
        }
    }
}
