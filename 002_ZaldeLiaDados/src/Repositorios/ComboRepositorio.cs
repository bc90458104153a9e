/*
 * Reads and writes combos and their items through one EF Core context, and scopes most reads to a
 * company taken either from the user or from an explicit id. SalvarComboAsync chooses insert or
 * full update from the entity's tracking state and Id, while SalvarComboItemAsync only flushes
 * changes the context already tracks, so the item must come from a tracked load. MontarWizardAsync
 * builds one step of the public wizard for an active combo. It picks the step's item, loads its
 * groups, sizes, divisions and products, and prices every product through
 * CalcularPrecoComPromocaoDetalheAsync. When the groups have no active sizes, it uses products
 * without sizes instead.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios
{
    /// <summary>
    /// Every method shares the injected context, so entities loaded with tracking, such as those
    /// from BuscarComboCompletoAsync or BuscarComboItemAsync, are the ones the save methods later
    /// persist.
    /// </summary>
    public class ComboRepositorio : IComboRepositorio
    {
        /// <summary>
        /// The context is supplied by the constructor and its lifetime is set by the caller. All
        /// queries and SaveChangesAsync calls run through it.
        /// </summary>
        private readonly ZaldeLiaDbContext _context;

        public ComboRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        // =====================================================================
        // COMBO — Validações e persistência
        // =====================================================================

        public async Task<bool> ExisteNomeComboAsync(int idEmpresa, string nome, int idIgnorarId)
        {
            // Checks for a duplicate name within one company, and the check runs in the database.
            // idIgnorarId excludes the combo being edited, so passing an id that no row has
            // compares against every combo of the company.
            return await _context.Combos
                .AnyAsync(c => c.IdEmpresa == idEmpresa && c.Nome == nome && c.Id != idIgnorarId);
        }

        public async Task SalvarComboAsync(Combo combo)
        {
            // Getting the entry does not start tracking. Its state only shows whether this
            // instance is already known to the context.
            var entry = _context.Entry(combo);

            // A tracked combo, for example one from BuscarComboCompletoAsync, already has its
            // changes detected, so it skips both branches and goes straight to SaveChangesAsync.
            if (entry.State == EntityState.Detached)
            {
                // An Id of 0 is treated as not yet stored, so Add marks the combo for INSERT.
                if (combo.Id == 0)
                {
                    _context.Combos.Add(combo);
                }
                else
                {
                    // The detached combo has no original snapshot to compare against. Attaching it
                    // and then forcing Modified makes SaveChanges write every column of the row.
                    _context.Combos.Attach(combo);
                    entry.State = EntityState.Modified;
                }
            }

            // A single SaveChangesAsync commits whichever path ran above.
            await _context.SaveChangesAsync();
        }

        // =====================================================================
        // COMBO — Consultas com validação de empresa (segurança)
        // =====================================================================

        public async Task<Combo?> ConsultarComboAsync(Usuario usuario, int idCombo)
        {
            // The company filter returns null for a combo of another company, even when the id
            // exists. The result is untracked, so saving it later goes through the Attach/Modified
            // path of SalvarComboAsync.
            return await _context.Combos
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.Id == idCombo && c.IdEmpresa == usuario.IdEmpresa);
        }

        public async Task<Combo?> BuscarComboCompletoAsync(Usuario usuario, int idCombo)
        {
            // This is a tracked load of the whole graph, from items to groups to allowed products.
            // Edits made to the returned objects are written by SalvarComboAsync or
            // SalvarComboItemAsync on this same context.
            return await _context.Combos
                .Include(c => c.Itens)
                .ThenInclude(i => i.Grupos)
                    .ThenInclude(g => g.ProdutosPermitidos)
                .FirstOrDefaultAsync(c => c.Id == idCombo && c.IdEmpresa == usuario.IdEmpresa);
        }

        public async Task<List<Combo>> BuscarTodosPorEmpresaAsync(Usuario usuario)
        {
            // Inactive combos are included, unlike BuscarAtivosPorEmpresaIdAsync. The list is
            // sorted by name.
            return await _context.Combos
                .Where(c => c.IdEmpresa == usuario.IdEmpresa)
                .OrderBy(c => c.Nome)
                .ToListAsync();
        }

        // =====================================================================
        // COMBO ITEM — População e consultas
        // =====================================================================

        public async Task SalvarComboItemAsync(ComboItem item)
        {
            // Only flushes the context. An item's changes are written only if the context tracks
            // it, for example an instance returned by BuscarComboItemAsync or one added to the
            // Itens of a tracked combo.
            await _context.SaveChangesAsync();
        }

        public async Task<ComboItem?> BuscarComboItemAsync(Usuario usuario, int idItem)
        {
            // The company check goes through the Combo navigation, which becomes a join. Including
            // Combo also hands the parent back to the caller.
            return await _context.ComboItens
                .Include(i => i.Combo)
                .Include(i => i.Grupos)
                    .ThenInclude(g => g.ProdutosPermitidos)
                .FirstOrDefaultAsync(i => i.Id == idItem && i.Combo.IdEmpresa == usuario.IdEmpresa);
        }

        public async Task ExcluirComboItemAsync(int idItem)
        {
            // Loads the item together with its groups and their allowed products, so that every
            // level can be marked for deletion before one SaveChanges.
            var item = await _context.ComboItens
                .Include(i => i.Grupos)
                    .ThenInclude(g => g.ProdutosPermitidos)
                .FirstOrDefaultAsync(i => i.Id == idItem);

            // An id that does not exist ends the call quietly, with nothing deleted.
            if (item is null) return;

            // Remove os registros filhos explicitamente antes do item
            var produtosPermitidos = item.Grupos.SelectMany(g => g.ProdutosPermitidos).ToList();
            // Allowed products are gathered across all groups of the item. The Any checks skip
            // empty RemoveRange calls.
            if (produtosPermitidos.Any())
                _context.ComboItemGrupoProdutos.RemoveRange(produtosPermitidos);

            if (item.Grupos.Any())
                _context.ComboItemGrupos.RemoveRange(item.Grupos);

            // The item and all its child rows are deleted in the same SaveChangesAsync, which EF
            // Core runs in one transaction by default.
            _context.ComboItens.Remove(item);
            await _context.SaveChangesAsync();
        }

        public async Task ExcluirComboAsync(int idCombo)
        {
            var combo = await _context.Combos
                .FirstOrDefaultAsync(c => c.Id == idCombo);

            if (combo is null) return;

            // This is a soft delete: the row and its items remain. Ativo false hides the combo
            // from BuscarAtivosPorEmpresaIdAsync, BuscarComboCompletoPorEmpresaIdAsync and
            // MontarWizardAsync, but BuscarTodosPorEmpresaAsync still lists it.
            combo.Ativo = false;
            // Update sets the tracked entity to Modified, so every column is rewritten, not only
            // Ativo.
            _context.Combos.Update(combo);
            await _context.SaveChangesAsync();
        }

        // =====================================================================
        // COMBO — Consultas para montagem do wizard público
        // =====================================================================

        public async Task<List<Combo>> BuscarAtivosPorEmpresaIdAsync(int idEmpresa)
        {
            // Used by the public wizard, so the company comes as a plain id rather than from a
            // user. Only active combos are returned, untracked and sorted by name.
            return await _context.Combos
                .AsNoTracking()
                .Where(c => c.IdEmpresa == idEmpresa && c.Ativo)
                .OrderBy(c => c.Nome)
                .ToListAsync();
        }

        public async Task<Combo?> BuscarComboCompletoPorEmpresaIdAsync(int idEmpresa, int idCombo)
        {
            // Loads the same graph as BuscarComboCompletoAsync, but untracked and only for active
            // combos.
            return await _context.Combos
                .AsNoTracking()
                .Include(c => c.Itens)
                    .ThenInclude(i => i.Grupos)
                        .ThenInclude(g => g.ProdutosPermitidos)
                .FirstOrDefaultAsync(c => c.IdEmpresa == idEmpresa && c.Id == idCombo && c.Ativo);
        }

        /// <summary>
        /// Returns null when the combo is missing, inactive or has no items. passo is a 1-based
        /// step number and is clamped to the range of items. agoraLocal picks the weekday used for
        /// promotion rules. The number of queries grows with sizes × groups, plus one promotion
        /// lookup per listed product.
        /// </summary>
        public async Task<ComboWizardViewModel?> MontarWizardAsync(
            int idEmpresa, int idCombo, int passo, string baseUrlImagens,
            DateTime agoraLocal, CancellationToken ct)
        {
            // 1. Buscar o combo ativo com itens e grupos (AsNoTracking para performance)
            var combo = await _context.Combos
                .AsNoTracking()
                .Include(c => c.Itens)
                    .ThenInclude(i => i.Grupos)
                        .ThenInclude(g => g.ProdutosPermitidos)
                .FirstOrDefaultAsync(c => c.Id == idCombo && c.IdEmpresa == idEmpresa && c.Ativo, ct);

            if (combo is null) return null;

            // 2. Itens ordenados e determinar o item do passo atual
            var itensOrdenados = combo.Itens?.OrderBy(i => i.Ordem).ToList() ?? new List<ComboItem>();
            // A combo with no items gives null, the same result as a missing combo.
            if (!itensOrdenados.Any()) return null;

            // Out-of-range steps are clamped instead of rejected: with 3 items, passo 0 becomes 1
            // and passo 7 becomes 3. The clamped value is what PassoAtual reports.
            if (passo < 1) passo = 1;
            if (passo > itensOrdenados.Count) passo = itensOrdenados.Count;

            // passo − 1 turns the 1-based step into a list index.
            var itemAtual = itensOrdenados[passo - 1];
            var grupos = itemAtual.Grupos ?? new List<ComboItemGrupo>();

            // 3. Detalhes dos grupos envolvidos
            var idsGrupos = grupos.Select(g => g.IdGrupoProduto).Distinct().ToList();
            // Only active, non-deleted groups supply names here. idsGrupos itself is not filtered,
            // so a group absent from this list is still processed below under the name "Grupo
            // {id}".
            var gruposInfo = await _context.Grupos
                .AsNoTracking()
                .Where(g => idsGrupos.Contains(g.Id) && g.Status && !g.Excluido)
                .Select(g => new { g.Id, g.Nome, g.Agrupamento })
                .ToListAsync(ct);

            // 4. GrupoTamanho RAW — apenas ativos em grupos do combo
            var gruposTamanhos = await _context.GrupoTamanhos
                .AsNoTracking()
                .Where(gt => gt.Ativo && idsGrupos.Contains(gt.IdGrupo))
                .Include(gt => gt.Tamanho)
                .Where(gt => !gt.Tamanho.Excluido)
                .OrderBy(gt => gt.Tamanho.Ordem)
                .ToListAsync(ct);

            // 5. Tamanhos distintos desses grupos, ordenados globalmente
            var tamanhosDoCombo = gruposTamanhos
                .Select(gt => gt.Tamanho)
                .GroupBy(t => t.Id)
                .Select(g => g.First())
                .OrderBy(t => t.Ordem)
                .ToList();

            // Gets one entry per size, and each entry carries its own product lists per group.
            var tamanhosCardapio = new List<TamanhoCardapioViewModel>();

            foreach (var tamanho in tamanhosDoCombo)
            {
                // Divisões deste tamanho
                var divisoesTamanho = await _context.TamanhoDivisaos
                    .AsNoTracking()
                    .Include(td => td.Divisao)
                    .Where(td => td.Ativo && td.IdTamanho == tamanho.Id)
                    .OrderBy(td => td.Divisao.QuantidadeDivisoes)
                    .Select(td => new DivisaoCardapioViewModel
                    {
                        Id = td.IdDivisao,
                        Nome = td.Divisao.NomeDivisao,
                        MaxSabores = td.Divisao.QuantidadeDivisoes,
                        TipoUso = td.Divisao.IdTipoUso,
                        Selecionado = false
                    })
                    .ToListAsync(ct);

                var produtosPorGrupo = new List<GrupoProdutosCardapioViewModel>();

                // Each pair of size and group runs its own product query, its own division query
                // and one pricing call per product.
                foreach (var gId in idsGrupos)
                {
                    var nomeGrupo = gruposInfo.FirstOrDefault(x => x.Id == gId)?.Nome ?? ($"Grupo {gId}");
                    // This always finds a match, because idsGrupos was built from grupos. It
                    // supplies the group's pricing mode and product restriction.
                    var itemGrupo = grupos.FirstOrDefault(g => g.IdGrupoProduto == gId);

                    // Produtos permitidos
                    var usarTodos = itemGrupo?.UsarTodosProdutosDoGrupo == true;
                    var idsPermitidos = usarTodos
                        ? new List<int>()
                        : (itemGrupo?.ProdutosPermitidos ?? new List<ComboItemGrupoProduto>())
                            .Select(p => p.IdProduto)
                            .Distinct()
                            .ToList();

                    // ProdutoTamanho deste (gId, tamanho)
                    var query = _context.ProdutoTamanhos
                        .AsNoTracking()
                        .Include(pt => pt.Produto)
                            .ThenInclude(p => p.ProdutoImagems)
                        .Include(pt => pt.Produto)
                            .ThenInclude(p => p.Promocao)
                        .Include(pt => pt.Produto)
                            .ThenInclude(p => p.Grupo)
                                .ThenInclude(gr => gr.Promocao)
                        .Where(pt => pt.IdTamanho == tamanho.Id
                                  && pt.Ativo
                                  && pt.Produto.IdGrupo == gId
                                  && pt.Produto.Status);

                    if (!usarTodos)
                    {
                        // A restricted group with an empty allow-list contributes nothing to this
                        // size, and no query is run for it.
                        if (!idsPermitidos.Any()) continue;
                        query = query.Where(pt => idsPermitidos.Contains(pt.IdProduto));
                    }

                    // Products are ordered by the product-size row's Ordem, not the product's.
                    var produtosTamanho = await query.OrderBy(pt => pt.Ordem).ToListAsync(ct);

                    // Preço base diferenciado
                    var tipoPreco = itemGrupo?.TipoPrecoGrupo;
                    var precoFixoDecimal = itemGrupo?.PrecoFixoGrupo;
                    var gratisNoCombo = tipoPreco == TipoPrecoCombo.Gratuito;

                    var produtosCardapio = new List<ProdutoCardapioViewModel>();
                    foreach (var pt in produtosTamanho)
                    {
                        var precoBaseUnit = pt.Valor;
                        // A fixed group price replaces the size price as the base only when it is
                        // positive. Example: size price 40.00 with fixed 30.00 gives base 30.00,
                        // while a null or 0 fixed price keeps 40.00. The promotion is then applied
                        // to this base.
                        if (tipoPreco == TipoPrecoCombo.PrecoFixo && precoFixoDecimal.HasValue && precoFixoDecimal.Value > 0)
                        {
                            precoBaseUnit = precoFixoDecimal.Value;
                        }

                        var res = await CalcularPrecoComPromocaoDetalheAsync(
                            pt.Produto, tamanho.Id, precoBaseUnit, agoraLocal, ct);

                        var precoItemRaw = res.PrecoFinal;
                        // A free group still computes the promoted price. Example: 10% off a 30.00
                        // base gives PrecoNormal 27.00, while Preco is 0.
                        var precoItem = gratisNoCombo ? 0m : precoItemRaw;

                        produtosCardapio.Add(new ProdutoCardapioViewModel
                        {
                            Id = pt.Produto.Id,
                            Nome = pt.Produto.Nome,
                            Descricao = pt.Produto.Descricao,
                            PrecoNormal = precoItemRaw,
                            Preco = precoItem,
                            GratisNoCombo = gratisNoCombo,
                            PrecoOriginal = res.HasPromocao ? precoBaseUnit : precoItemRaw,
                            PercentualDesconto = res.PercentualDesconto,
                            HasPromocao = res.HasPromocao,
                            IsPromocaoValorFixo = res.IsPrecoFixo,
                            ValorFixoPromocao = res.ValorFixo,
                            IdTamanho = tamanho.Id,
                            ImagemUrl = pt.Produto.ProdutoImagems != null && pt.Produto.ProdutoImagems.Any()
                                ? baseUrlImagens + "Produtos/" + pt.Produto.ProdutoImagems.First().NomeArquivo
                                : baseUrlImagens + "theme/assets/img/semImagem.png"
                        });
                    }

                    // Groups with no products for this size are left out, so a size can end up
                    // with fewer groups, or none.
                    if (!produtosCardapio.Any()) continue;

                    // Divisões deste grupo
                    var divisoesGrupoRaw = await _context.GrupoDivisaos
                        .AsNoTracking()
                        .Include(gd => gd.Divisao)
                        .Where(gd => gd.IdGrupo == gId && gd.Ativo)
                        .Select(gd => new DivisaoCardapioViewModel
                        {
                            Id = gd.IdDivisao,
                            Nome = gd.Divisao.NomeDivisao,
                            MaxSabores = gd.Divisao.QuantidadeDivisoes,
                            TipoUso = gd.Divisao.IdTipoUso,
                            Selecionado = false
                        })
                        .ToListAsync(ct);

                    List<DivisaoCardapioViewModel> divisoesGrupoInTam;
                    // When the group has division links, it keeps only the size's divisions that
                    // are also linked to the group, in the size's order. Example: size divisions
                    // 10, 11 and 12 with group links 10 and 11 give 10 and 11. A group with no
                    // links accepts all of the size's divisions.
                    if (divisoesGrupoRaw != null && divisoesGrupoRaw.Any())
                    {
                        divisoesGrupoInTam = divisoesTamanho
                            .Where(d => divisoesGrupoRaw.Any(gd => gd.Id == d.Id))
                            .ToList();
                    }
                    else
                    {
                        // This is a new list, but its items are the same objects as in
                        // divisoesTamanho.
                        divisoesGrupoInTam = new List<DivisaoCardapioViewModel>(divisoesTamanho);
                    }

                    produtosPorGrupo.Add(new GrupoProdutosCardapioViewModel
                    {
                        IdGrupo = gId,
                        NomeGrupo = nomeGrupo,
                        Produtos = produtosCardapio,
                        DivisoesPermitidas = divisoesGrupoInTam
                    });
                }

                // Cap global do tamanho (para UI divisão rápida)
                var maxDiv = produtosPorGrupo
                    .SelectMany(s => s.DivisoesPermitidas ?? new List<DivisaoCardapioViewModel>())
                    .Select(d => d.MaxSabores)
                    .DefaultIfEmpty(0)
                    .Max();

                var divisoesParaTamanho = maxDiv > 0
                    ? divisoesTamanho.Where(d => d.MaxSabores <= maxDiv).ToList()
                    : divisoesTamanho;

                // A size is added even when no group kept any products. Produtos stays empty,
                // because sized combos list products only by group.
                tamanhosCardapio.Add(new TamanhoCardapioViewModel
                {
                    Id = tamanho.Id,
                    Nome = tamanho.Nome,
                    Ordem = tamanho.Ordem,
                    Selecionado = false,
                    Divisoes = divisoesParaTamanho,
                    Produtos = new List<ProdutoCardapioViewModel>(),
                    ProdutosPorGrupo = produtosPorGrupo
                });
            }

            // 6. Campos legados preenchidos com o primeiro tamanho (ou com os produtos sem tamanho)
            var produtosPlaceholder = new List<ProdutoCardapioViewModel>();
            var divisoesPlaceholder = new List<DivisaoCardapioViewModel>();
            var produtosPorGrupoPlaceholder = new List<GrupoProdutosCardapioViewModel>();
            List<ComboWizardExtraBotaoViewModel> extrasBotoesPlaceholder;

            // The top-level fields mirror the first size and share its lists rather than copying
            // them. Marking that size as selected also shows up in Tamanhos. Extras are filtered
            // by that size.
            if (tamanhosCardapio.Any())
            {
                var primeiroTam = tamanhosCardapio.First();
                primeiroTam.Selecionado = true;
                divisoesPlaceholder = primeiroTam.Divisoes ?? new List<DivisaoCardapioViewModel>();
                produtosPorGrupoPlaceholder = primeiroTam.ProdutosPorGrupo ?? new List<GrupoProdutosCardapioViewModel>();

                extrasBotoesPlaceholder = await BuscarExtrasBotoesWizardAsync(primeiroTam.Id);
            }
            else
            {
                // Sem tamanhos para o combo: produtos direto do grupo, com preço base
                var produtosPorGrupoCalculado = new List<GrupoProdutosCardapioViewModel>();
                var divisoesPlaceholderFb = new List<DivisaoCardapioViewModel>();

                foreach (var gId in idsGrupos)
                {
                    var nomeGrupo = gruposInfo.FirstOrDefault(x => x.Id == gId)?.Nome ?? ($"Grupo {gId}");
                    var itemGrupo = grupos.FirstOrDefault(g => g.IdGrupoProduto == gId);

                    var usarTodos = itemGrupo?.UsarTodosProdutosDoGrupo == true;
                    var idsPermitidos = usarTodos
                        ? new List<int>()
                        : (itemGrupo?.ProdutosPermitidos ?? new List<ComboItemGrupoProduto>())
                            .Select(p => p.IdProduto)
                            .Distinct()
                            .ToList();

                    var tipoPreco = itemGrupo?.TipoPrecoGrupo;
                    var precoFixo = itemGrupo?.PrecoFixoGrupo;
                    var gratisNoCombo = tipoPreco == TipoPrecoCombo.Gratuito;

                    IQueryable<Produto> queryProdutos = _context.Produtos
                        .AsNoTracking()
                        .Where(p => p.Status && p.IdGrupo == gId)
                        .Include(p => p.ProdutoImagems)
                        .Include(p => p.Promocao)
                        .Include(p => p.Grupo)
                            .ThenInclude(gr => gr.Promocao);

                    List<Produto> produtosGrupo;
                    // A restricted group with an empty allow-list gets no products and skips the
                    // product query. It is dropped at the pcList check, but its division query
                    // still runs.
                    if (!usarTodos && !idsPermitidos.Any())
                    {
                        produtosGrupo = new List<Produto>();
                    }
                    else
                    {
                        if (!usarTodos)
                            queryProdutos = queryProdutos.Where(p => idsPermitidos.Contains(p.Id));

                        // Ordered by the product's own Ordem.
                        produtosGrupo = await queryProdutos.OrderBy(p => p.Ordem).ToListAsync(ct);
                    }

                    // Here the group's divisions are ordered by slice count themselves. In the
                    // sized branch, the order came from the size's list.
                    var divG = await _context.GrupoDivisaos
                        .AsNoTracking()
                        .Include(gd => gd.Divisao)
                        .Where(gd => gd.IdGrupo == gId && gd.Ativo)
                        .OrderBy(gd => gd.Divisao.QuantidadeDivisoes)
                        .Select(gd => new DivisaoCardapioViewModel
                        {
                            Id = gd.IdDivisao,
                            Nome = gd.Divisao.NomeDivisao,
                            MaxSabores = gd.Divisao.QuantidadeDivisoes,
                            TipoUso = gd.Divisao.IdTipoUso,
                            Selecionado = false
                        })
                        .ToListAsync(ct);

                    var pcList = new List<ProdutoCardapioViewModel>();
                    foreach (var produto in produtosGrupo)
                    {
                        var basePrice = produto.ValorBase;
                        // Same fixed-price rule as the sized branch, applied to ValorBase instead
                        // of a size price.
                        if (tipoPreco == TipoPrecoCombo.PrecoFixo && precoFixo.HasValue && precoFixo.Value > 0)
                            basePrice = precoFixo.Value;

                        var ptRes = await CalcularPrecoComPromocaoDetalheAsync(
                            produto, null, basePrice, agoraLocal, ct);

                        var rawP = ptRes.PrecoFinal;
                        var finalP = gratisNoCombo ? 0m : rawP;

                        pcList.Add(new ProdutoCardapioViewModel
                        {
                            Id = produto.Id, Nome = produto.Nome, Descricao = produto.Descricao,
                            PrecoNormal = rawP, Preco = finalP, GratisNoCombo = gratisNoCombo,
                            PrecoOriginal = ptRes.HasPromocao ? basePrice : rawP,
                            PercentualDesconto = ptRes.PercentualDesconto,
                            HasPromocao = ptRes.HasPromocao,
                            IsPromocaoValorFixo = ptRes.IsPrecoFixo,
                            ValorFixoPromocao = ptRes.ValorFixo,
                            IdTamanho = null,
                            ImagemUrl = produto.ProdutoImagems != null && produto.ProdutoImagems.Any()
                                ? baseUrlImagens + "Produtos/" + produto.ProdutoImagems.First().NomeArquivo
                                : baseUrlImagens + "theme/assets/img/semImagem.png"
                        });
                    }

                    // A group without products is dropped, and its divisions are not collected.
                    if (!pcList.Any()) continue;

                    produtosPorGrupoCalculado.Add(new GrupoProdutosCardapioViewModel
                    {
                        IdGrupo = gId,
                        NomeGrupo = nomeGrupo,
                        Produtos = pcList,
                        DivisoesPermitidas = divG ?? new List<DivisaoCardapioViewModel>()
                    });

                    // Divisions are gathered across groups and may repeat when groups share a
                    // division.
                    if (divG != null && divG.Any())
                        divisoesPlaceholderFb.AddRange(divG);
                }

                if (divisoesPlaceholderFb.Any())
                {
                    // Removes repeated divisions by Id, keeps the first occurrence and sorts by
                    // slice count. Example: group A with 10 and 11 and group B with 11 and 12 give
                    // 10, 11 and 12.
                    var max = divisoesPlaceholderFb.Select(d => d.MaxSabores).Max();
                    divisoesPlaceholder = divisoesPlaceholderFb
                        .Where(d => d.MaxSabores <= max)
                        .GroupBy(d => d.Id)
                        .Select(g => g.First())
                        .OrderBy(d => d.MaxSabores)
                        .ToList();
                }
                else
                {
                    divisoesPlaceholder = new List<DivisaoCardapioViewModel>();
                }

                produtosPorGrupoPlaceholder = produtosPorGrupoCalculado;

                // The top-level product list ends up empty in both branches. Products are shown
                // only by group.
                produtosPlaceholder = new List<ProdutoCardapioViewModel>();

                // null means extras are not filtered by size.
                extrasBotoesPlaceholder = await BuscarExtrasBotoesWizardAsync(null);
            }

            // Every division is created unselected, so this preselects the first one whenever the
            // list is not empty. In the sized branch that object is also in the group lists of the
            // first size, so it shows as selected there too.
            if (divisoesPlaceholder.Any() && !divisoesPlaceholder.Any(d => d.Selecionado))
                divisoesPlaceholder[0].Selecionado = true;

            // NomeCombo falls back to "Combo" when the name is null. QuantidadeItem and
            // IdItemCombo come from the current step's item.
            return new ComboWizardViewModel
            {
                IdCombo = combo.Id,
                NomeCombo = combo.Nome ?? "Combo",
                DescricaoCombo = combo.Descricao,
                PassoAtual = passo,
                TotalPassos = itensOrdenados.Count,
                IdItemCombo = itemAtual.Id,
                QuantidadeItem = itemAtual.Quantidade,
                Tamanhos = tamanhosCardapio,
                Produtos = produtosPlaceholder,
                Divisoes = divisoesPlaceholder,
                ProdutosPorGrupo = produtosPorGrupoPlaceholder,
                ExtrasBotoes = extrasBotoesPlaceholder
            };

            // Extras (Lanche Completo) vinculados aos grupos do combo, filtrados pelo tamanho quando informado
            async Task<List<ComboWizardExtraBotaoViewModel>> BuscarExtrasBotoesWizardAsync(int? idTamanhoFiltro)
            {
                // The local function captures idEmpresa, idsGrupos and ct. It first finds the
                // distinct extra groups that active links of this company attach to the combo's
                // product groups.
                var idsGrupoExtraBase = await _context.GrupoExtraGrupos
                    .AsNoTracking()
                    .Where(x => x.Ativo && x.IdEmpresa == idEmpresa && idsGrupos.Contains(x.IdGrupo))
                    .Select(x => x.IdGrupoExtra)
                    .Distinct()
                    .ToListAsync(ct);

                // With no links it returns an empty list without running the second query.
                if (!idsGrupoExtraBase.Any())
                    return new List<ComboWizardExtraBotaoViewModel>();

                // Only active, non-deleted extras of the same company among the linked ids are
                // kept.
                var extrasQuery = _context.GrupoExtras
                    .AsNoTracking()
                    .Where(ge => ge.IdEmpresa == idEmpresa && ge.Status && !ge.Excluido && idsGrupoExtraBase.Contains(ge.Id));

                if (idTamanhoFiltro.HasValue)
                {
                    var idT = idTamanhoFiltro.Value;
                    // An extra with no active size rows applies to every size. Otherwise it needs
                    // an active row for the requested size. Example: an extra with rows for sizes
                    // 3 and 5 shows for size 3 and is hidden for size 4. Both checks become EXISTS
                    // subqueries in SQL.
                    extrasQuery = extrasQuery.Where(ge =>
                        !_context.GrupoExtraTamanhos
                            .Any(t => t.IdEmpresa == idEmpresa && t.IdGrupoExtra == ge.Id && t.Ativo)
                        || _context.GrupoExtraTamanhos
                            .Any(t => t.IdEmpresa == idEmpresa && t.IdGrupoExtra == ge.Id && t.Ativo && t.IdTamanho == idT));
                }

                // Buttons are ordered by the extra's Ordem.
                return await extrasQuery.OrderBy(ge => ge.Ordem)
                    .Select(ge => new ComboWizardExtraBotaoViewModel
                    {
                        IdGrupoExtra = ge.Id,
                        NomeGrupoExtra = ge.NomeGrupoExtra,
                        Descricao = ge.Descricao,
                        QuantidadeMaxima = ge.QuantidadeMaxima,
                        PermiteUsoSabor = ge.PermiteUsoSabor
                    }).ToListAsync(ct);
            }
        }

        // =====================================================================
        // Helpers privados do MontarWizardAsync
        // =====================================================================

        private static decimal AplicarPct(decimal preco, decimal pct) =>
            Math.Round(preco * (1 - pct / 100m), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// A product promotion takes priority over a group promotion. Each only counts when it has
        /// rules for today's weekday and a matching size, and yields a positive value. Otherwise
        /// the next level is tried, and the base price is returned when neither applies.
        /// </summary>
        private async Task<PrecoPromo> CalcularPrecoComPromocaoDetalheAsync(
                Produto produto, int? idTamanho, decimal precoBase,
                DateTime agoraLocal, CancellationToken ct)
        {
            // DayOfWeek numbers Sunday as 0 through Saturday as 6. DiaSemana in the rules is
            // compared against this numbering.
            var dow = (int)agoraLocal.DayOfWeek;

            // Prioridade: Produto > Grupo
            if (produto.Promocao?.Ativo == true)
            {
                var tipoProd = produto.Promocao.Tipo;
                var queryProd = _context.Set<ProdutoPromocaoRegra>()
                    .AsNoTracking()
                    .Where(r => r.IdProdutoPromocao == produto.Promocao.Id && r.DiaSemana == dow);

                // With a size, both size-specific and general rules count. Without a size, only
                // general rules with a null IdTamanho count.
                queryProd = idTamanho.HasValue
                    ? queryProd.Where(r => r.IdTamanho == null || r.IdTamanho == idTamanho.Value)
                    : queryProd.Where(r => r.IdTamanho == null);

                var regrasProd = await queryProd.ToListAsync(ct);

                if (regrasProd.Count > 0)
                {
                    if (tipoProd == TipoPromocao.ValorFixo)
                    {
                        // ValorFixoDesconto is used as the final price itself, not subtracted from
                        // precoBase. It takes the first positive value in query order, rounded to
                        // two decimals.
                        var precoFixo = regrasProd
                            .Select(r => r.ValorFixoDesconto)
                            .Where(v => v.HasValue && v.Value > 0)
                            .Select(v => Math.Round(v!.Value, 2, MidpointRounding.AwayFromZero))
                            .FirstOrDefault();
                        // A missing or zero value falls through to the group promotion.
                        if (precoFixo > 0)
                            return new PrecoPromo { PrecoFinal = precoFixo, PercentualDesconto = 0m, HasPromocao = true, IsPrecoFixo = true, ValorFixo = precoFixo };
                    }
                    else
                    {
                        // Among percentage rules the largest wins. Example: rules of 10 and 15
                        // apply 15.
                        var pct = regrasProd.Select(r => r.PercentualDesconto).DefaultIfEmpty(0m).Max();
                        // A zero percentage falls through to the group promotion.
                        if (pct > 0)
                            return new PrecoPromo { PrecoFinal = AplicarPct(precoBase, pct), PercentualDesconto = pct, HasPromocao = true, IsPrecoFixo = false, ValorFixo = null };
                    }
                }
            }

            // Same rules as the product level. This runs when the product has no active promotion,
            // or its promotion produced no positive value.
            if (produto.Grupo?.Promocao?.Ativo == true)
            {
                var tipoGrupo = produto.Grupo.Promocao.Tipo;
                var queryGrupo = _context.Set<GrupoPromocaoRegra>()
                    .AsNoTracking()
                    .Where(r => r.IdGrupoPromocao == produto.Grupo.Promocao.Id && r.DiaSemana == dow);

                queryGrupo = idTamanho.HasValue
                    ? queryGrupo.Where(r => r.IdTamanho == null || r.IdTamanho == idTamanho.Value)
                    : queryGrupo.Where(r => r.IdTamanho == null);

                var regrasGrupo = await queryGrupo.ToListAsync(ct);

                if (regrasGrupo.Count > 0)
                {
                    if (tipoGrupo == TipoPromocao.ValorFixo)
                    {
                        var precoFixo = regrasGrupo
                            .Select(r => r.ValorFixoDesconto)
                            .Where(v => v.HasValue && v.Value > 0)
                            .Select(v => Math.Round(v!.Value, 2, MidpointRounding.AwayFromZero))
                            .FirstOrDefault();
                        if (precoFixo > 0)
                            return new PrecoPromo { PrecoFinal = precoFixo, PercentualDesconto = 0m, HasPromocao = true, IsPrecoFixo = true, ValorFixo = precoFixo };
                    }
                    else
                    {
                        var pct = regrasGrupo.Select(r => r.PercentualDesconto).DefaultIfEmpty(0m).Max();
                        if (pct > 0)
                            return new PrecoPromo { PrecoFinal = AplicarPct(precoBase, pct), PercentualDesconto = pct, HasPromocao = true, IsPrecoFixo = false, ValorFixo = null };
                    }
                }
            }

            // With no promotion applied, the base price is returned unchanged.
            return new PrecoPromo { PrecoFinal = precoBase, PercentualDesconto = 0m, HasPromocao = false, IsPrecoFixo = false, ValorFixo = null };
        }

        /// <summary>
        /// Holds the pricing result. ValorFixo is set only for a fixed-value promotion, and
        /// PercentualDesconto is 0 in that case.
        /// </summary>
        private sealed class PrecoPromo
        {
            public decimal PrecoFinal { get; init; }
            public decimal PercentualDesconto { get; init; }
            public bool HasPromocao { get; init; }
            public bool IsPrecoFixo { get; init; }
            public decimal? ValorFixo { get; init; }
        }
    }
}
