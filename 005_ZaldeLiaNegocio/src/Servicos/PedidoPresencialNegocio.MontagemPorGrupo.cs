/*
 * Builds the data for an in-person order screen where a customer assembles an item from one
 * product group, optionally by size and split into divisions. The method loads the group, its
 * sizes and the company settings, then asks _montagem for the assembly rules and the allowed
 * divisions. It fills product sections in one of two ways: per rule group with base prices when
 * the group has no sizes, or per size with size prices when it does. Every price goes through
 * _promocao.CalcularAsync, using the company's local time from _relogio. Extra groups are merged
 * last, and everything is returned as one CaixaGrupoMontagemDTO.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Core.ViewModels.PedidoItemVM;
using ZaldeLia.Dados.Data;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Negocio.Servicos
{
    public sealed partial class PedidoPresencialNegocio : IPedidoPresencialNegocio
    {
        /// <summary>
        /// Returns null when the group is not found for the user's company or when the assembly
        /// rules list no groups. idTamanho only affects the result if it belongs to the group's
        /// sizes; an unknown or absent size falls back to the first size by Ordem, then Nome.
        /// </summary>
        public async Task<CaixaGrupoMontagemDTO?> MontarCaixaJustoPorGrupoAsync(
            Usuario usuario,
            int idGrupo,
            int? idTamanho,
            CancellationToken ct = default)
        {
            // Scoped to the user's company and to active, non-deleted groups. SingleOrDefaultAsync
            // would throw if more than one row matched.
            var grupo = await _db.Grupos
                .AsNoTracking()
                .Where(g =>
                    g.IdEmpresa == usuario.IdEmpresa &&
                    g.Id == idGrupo &&
                    g.Status &&
                    !g.Excluido)
                .Select(g => new
                {
                    g.Id,
                    g.Nome,
                    g.Agrupamento
                })
                .SingleOrDefaultAsync(ct);

            // A missing, inactive or deleted group yields no assembly at all.
            if (grupo == null)
                return null;

            // Sizes are ordered by Ordem then Nome in the database, so the grouping below keeps
            // that order: LINQ GroupBy yields groups in order of first appearance.
            var tamanhosRaw = await _db.GrupoTamanhos
                .AsNoTracking()
                .Where(gt => gt.IdGrupo == idGrupo && gt.Ativo)
                .Include(gt => gt.Tamanho)
                .Where(gt => gt.Tamanho != null && !gt.Tamanho.Excluido)
                .OrderBy(gt => gt.Tamanho.Ordem)
                .ThenBy(gt => gt.Tamanho.Nome)
                .ToListAsync(ct);

            // A size linked to the group more than once collapses into one entry; Nome and Ordem
            // are read from the first link.
            var tamanhos = tamanhosRaw
                .GroupBy(gt => gt.Tamanho.Id)
                .Select(g => new TamanhoPresencialDTO
                {
                    Id = g.Key,
                    Nome = g.First().Tamanho.Nome,
                    Ordem = g.First().Tamanho.Ordem
                })
                .ToList();

            // A requested size that is not among the group's active sizes is dropped to null, so
            // later lookups never filter or price by a size the group does not offer. Example:
            // sizes {3, 5}, idTamanho 7 gives null, while idTamanho 5 gives 5.
            var idTamanhoValido =
                idTamanho.HasValue && tamanhos.Any(x => x.Id == idTamanho.Value)
                    ? idTamanho
                    : null;

            // The rules are fetched for the validated size, not the raw request.
            var regrasCompletas = await _montagem.ObterRegrasAgrupamentoAsync(
                usuario.IdEmpresa,
                idGrupo,
                idTamanhoValido);

            // No rule groups means nothing to assemble, so null is returned rather than an empty
            // result.
            if (regrasCompletas.Grupos.Count == 0)
                return null;

            // Prefers the rule for the requested group; if the rules only list other groups, the
            // first one is used, and its IdGrupo is what the result reports.
            var regra =
                regrasCompletas.Grupos.FirstOrDefault(x => x.IdGrupo == idGrupo)
                ?? regrasCompletas.Grupos.First();

            // SingleAsync throws when the user's company row is missing; only three settings are
            // read from it.
            var empresa = await _db.EmpresaContratantes
                .AsNoTracking()
                .Where(x => x.Id == usuario.IdEmpresa)
                .Select(x => new
                {
                    x.DivisaoMedia,
                    x.PermiteQuantidadePedido,
                    x.TimeZoneId
                })
                .SingleAsync(ct);

            // The assembly can span groups other than the requested one; duplicates are removed so
            // divisions and extras are fetched once per group.
            var idsGruposDaMontagem = regrasCompletas.Grupos
                .Select(x => x.IdGrupo)
                .Distinct()
                .ToList();

            // tamanhos is already unique by Id, so this keeps the same objects; the Divisoes
            // assigned through them below therefore also appear on the entries in tamanhos.
            var tamanhosUnicos = tamanhos
                .GroupBy(x => x.Id)
                .Select(x => x.First())
                .ToList();

            // Reused to filter both the division query and the per-size product query.
            var todosIds = tamanhosUnicos.Select(x => x.Id).ToList();

            // One query loads the active divisions for every size at once instead of one per size;
            // rows without a Divisao are excluded before the projection reads its fields.
            var todosOsGruposDivisoesRaw = await _db.TamanhoDivisaos
                .AsNoTracking()
                .Where(td =>
                    todosIds.Contains(td.IdTamanho) &&
                    td.Ativo &&
                    td.Divisao != null)
                .Include(td => td.Divisao)
                .OrderBy(td => td.IdTamanho)
                .ThenBy(td => td.Divisao.QuantidadeDivisoes)
                .ThenBy(td => td.Divisao.NomeDivisao)
                .Select(td => new
                {
                    td.IdTamanho,
                    IdDivisao = td.Divisao.Id,
                    td.Divisao.NomeDivisao,
                    td.Divisao.QuantidadeDivisoes
                })
                .ToListAsync(ct);

            foreach (var tamanho in tamanhosUnicos)
            {
                // Repeated links to the same division are reduced to one, then sorted by number of
                // parts and by name. Example: rows with parts 2, 1, 2, where both 2s share an Id,
                // give two entries ordered 1 then 2.
                tamanho.Divisoes = todosOsGruposDivisoesRaw
                    .Where(x => x.IdTamanho == tamanho.Id)
                    .Select(x => new DivisaoDto
                    {
                        Id = x.IdDivisao,
                        NomeDivisao = x.NomeDivisao,
                        QuantidadeDivisoes = x.QuantidadeDivisoes
                    })
                    .ToList()
                    .GroupBy(x => x.Id)
                    .Select(x => new DivisaoPresencialDTO
                    {
                        Id = x.Key,
                        Nome = x.First().NomeDivisao,
                        QuantidadePartes = x.First().QuantidadeDivisoes
                    })
                    .OrderBy(x => x.QuantidadePartes)
                    .ThenBy(x => x.Nome)
                    .ToList();
            }

            // Keyed by assembly group Id; read later for each sizeless section's division list and
            // selection limit.
            var divisoesPermitidasPorGrupoMontagem = new Dictionary<int, List<DivisaoPresencialDTO>>();

            foreach (var idGrupoMontagem in idsGruposDaMontagem)
            {
                var divisoesRaw = await _montagem.BuscarDivisoesPermitidasDoGrupoAsync(
                    usuario.IdEmpresa,
                    idGrupoMontagem);

                // Only queried when a validated size exists; the Id must be positive, so a size Id
                // of 0 counts as no size.
                var tamanhoDivisoes = idTamanhoValido.GetValueOrDefault() > 0
                    ? await _montagem.BuscarDivisoesPermitidasDoTamanhoAsync(
                        usuario.IdEmpresa,
                        idTamanhoValido!.Value)
                    : [];

                // A group with no divisions of its own falls back to the size's divisions.
                var divisoesRawConsideradas = divisoesRaw.Count > 0
                    ? divisoesRaw
                    : tamanhoDivisoes;

                // When the size restricts divisions, only those also allowed for the size survive.
                // Example: group {2, 3} and size {1, 2} give {2}; group empty and size {1, 2} give
                // {1, 2}; both empty give an empty list.
                if (tamanhoDivisoes.Count > 0)
                {
                    divisoesRawConsideradas = divisoesRawConsideradas
                        .Where(x => tamanhoDivisoes.Any(t => t.Id == x.Id))
                        .ToList();
                }

                // Same deduplication and ordering as the per-size lists, so each list reads from
                // fewest to most parts.
                divisoesPermitidasPorGrupoMontagem[idGrupoMontagem] = divisoesRawConsideradas
                    .GroupBy(x => x.Id)
                    .Select(x => new DivisaoPresencialDTO
                    {
                        Id = x.Key,
                        Nome = x.First().NomeDivisao,
                        QuantidadePartes = x.First().QuantidadeDivisoes
                    })
                    .OrderBy(x => x.QuantidadePartes)
                    .ThenBy(x => x.Nome)
                    .ToList();
            }

            // Union over all assembly groups; a division allowed by several groups appears once,
            // keeping its first occurrence.
            var divisoes = divisoesPermitidasPorGrupoMontagem.Values
                .SelectMany(x => x)
                .GroupBy(x => x.Id)
                .Select(x => x.First())
                .OrderBy(x => x.QuantidadePartes)
                .ThenBy(x => x.Nome)
                .ToList();

            // With no divisions anywhere, a single undivided option with Id 0 and one part is
            // offered, so the list is never empty.
            if (divisoes.Count <= 0)
            {
                divisoes = new List<DivisaoPresencialDTO>
                {
                    new()
                    {
                        Id = 0,
                        Nome = "Inteira",
                        QuantidadePartes = 1
                    }
                };
            }
            else
            {
                // Copies each entry into a new object, so the returned list does not share
                // instances with the per-group lists in the dictionary.
                divisoes = divisoes
                    .Select(x => new DivisaoPresencialDTO
                    {
                        Id = x.Id,
                        Nome = x.Nome,
                        QuantidadePartes = x.QuantidadePartes
                    })
                    .ToList();
            }

            var secoes = new List<CaixaGrupoProdutosDTO>();

            // This loop only builds sections when the group has no sizes: the check below stops it
            // on the first pass otherwise, and the per-size block further down builds the sections
            // instead.
            foreach (var regraGrupo in regrasCompletas.Grupos)
            {
                if (tamanhos.Count > 0)
                    break;

                // Products of one rule group, with promotions, images and size prices loaded for
                // pricing and display, ordered by Ordem then Nome.
                var produtosRaw = await _db.Produtos
                    .AsNoTracking()
                    .Include(p => p.Grupo)
                    .ThenInclude(g => g.Promocao)
                    .Include(p => p.Promocao)
                    .Include(p => p.ProdutoImagems)
                    .Include(p => p.ProdutoTamanhos)
                    .Where(p =>
                        p.IdEmpresa == usuario.IdEmpresa &&
                        p.IdGrupo == regraGrupo.IdGrupo &&
                        p.Status &&
                        !p.Excluido)
                    .OrderBy(p => p.Ordem)
                    .ThenBy(p => p.Nome)
                    .ToListAsync(ct);

                var produtoPrecos = new Dictionary<int, decimal>();
                // Current time in the company's time zone, passed to the promotion calculation.
                var agora = _relogio.Agora(empresa.TimeZoneId);

                foreach (var produto in produtosRaw)
                {
                    var valorBase =
                        idTamanhoValido.GetValueOrDefault() > 0
                            ? produto.ProdutoTamanhos
                                .Where(x => x.IdTamanho == idTamanhoValido.Value)
                                .Select(x => (decimal?)x.Valor)
                                .FirstOrDefault()
                              ?? produto.ValorBase
                            : produto.ValorBase;

                    // The final price after any promotion is what the section shows; it is stored
                    // by product Id so the projection below can look it up.
                    var promo = await _promocao.CalcularAsync(
                        produto,
                        idTamanhoValido,
                        valorBase,
                        agora,
                        ct);

                    produtoPrecos[produto.Id] = promo.PrecoFinal;
                }

                // MaxSelecoes is the largest number of parts among the group's allowed divisions,
                // never below 1; DefaultIfEmpty makes an empty list produce null, which becomes 1.
                // Example: divisions with 1, 2 and 4 parts give 4.
                secoes.Add(new CaixaGrupoProdutosDTO
                {
                    IdGrupo = regraGrupo.IdGrupo,
                    NomeGrupo = regraGrupo.Nome,
                    MaxSelecoes = Math.Max(
                        1,
                        divisoesPermitidasPorGrupoMontagem
                            .GetValueOrDefault(regraGrupo.IdGrupo)?
                            .DefaultIfEmpty()
                            .Max(x => x?.QuantidadePartes) 
                            ?? 1
                    ),
                    Divisoes = divisoesPermitidasPorGrupoMontagem
                        .GetValueOrDefault(regraGrupo.IdGrupo)
                        ?? [],
                    Produtos = produtosRaw
                        .Select(p => new CaixaProdutoOpcaoDTO
                        {
                            Id = p.Id,
                            IdGrupo = p.IdGrupo,
                            IdTamanho = idTamanhoValido,
                            Nome = p.Nome,
                            Descricao = p.Descricao ?? string.Empty,
                            ImagemUrl = BuscarImg(
                                p.ProdutoImagems.OrderBy(i => i.Ordem)
                                    .Select(i => i.NomeArquivo)
                                    .FirstOrDefault()),
                            Preco = produtoPrecos[p.Id]
                        })
                        .ToList()
                });
            }

            // With sizes, sections are built per size, and the selected size's sections and
            // divisions replace the top-level ones computed above.
            if (tamanhos.Count > 0)
            {
                var agora = _relogio.Agora(empresa.TimeZoneId);

                // One query for all sizes' product prices, restricted to active, non-deleted
                // products of the assembly groups in the user's company, ordered by size and then
                // by the link's own Ordem.
                var produtosPorTamanhoRaw = await _db.ProdutoTamanhos
                    .AsNoTracking()
                    .Where(pt =>
                        todosIds.Contains(pt.IdTamanho) &&
                        pt.Ativo)
                    .Include(pt => pt.Produto)
                    .ThenInclude(p => p.ProdutoImagems)
                    .Include(pt => pt.Produto)
                    .ThenInclude(p => p.Promocao)
                    .Include(pt => pt.Produto)
                    .ThenInclude(p => p.Grupo)
                    .Where(pt =>
                        idsGruposDaMontagem.Contains(pt.Produto.IdGrupo) &&
                        pt.Produto.IdEmpresa == usuario.IdEmpresa &&
                        pt.Produto.Status &&
                        !pt.Produto.Excluido)
                    .OrderBy(pt => pt.IdTamanho)
                    .ThenBy(pt => pt.Ordem)
                    .ToListAsync(ct);

                // Every size in tamanhos gets its own product list and sections, not only the
                // selected one.
                foreach (var tamanho in tamanhos)
                {
                    var produtosDoTamanho = new List<CaixaProdutoOpcaoDTO>();

                    var itensDoTamanho = produtosPorTamanhoRaw
                        .Where(pt => pt.IdTamanho == tamanho.Id)
                        .ToList();

                    foreach (var pt in itensDoTamanho)
                    {
                        var p = pt.Produto;

                        // Priced from the size-specific value pt.Valor rather than the product's
                        // base value.
                        var promo = await _promocao.CalcularAsync(
                            p,
                            tamanho.Id,
                            pt.Valor,
                            agora,
                            ct);

                        produtosDoTamanho.Add(new CaixaProdutoOpcaoDTO
                        {
                            Id = p.Id,
                            IdGrupo = p.IdGrupo,
                            IdTamanho = tamanho.Id,
                            Nome = p.Nome,
                            Descricao = p.Descricao ?? string.Empty,
                            ImagemUrl = BuscarImg(
                                p.ProdutoImagems.OrderBy(i => i.Ordem)
                                    .Select(i => i.NomeArquivo)
                                    .FirstOrDefault()),
                            Preco = promo.PrecoFinal
                        });
                    }

                    // Products of all assembly groups for this size, in the query's order.
                    tamanho.Produtos = produtosDoTamanho;
                    // These sections take their limit from the rule's MaxEscolhasCaixaMontada,
                    // unlike the sizeless path, which derives it from division parts. Each section
                    // holds only this size's products of that group.
                    tamanho.Secoes = regrasCompletas.Grupos
                        .Select(g => new CaixaGrupoProdutosDTO
                        {
                            IdGrupo = g.IdGrupo,
                            NomeGrupo = g.Nome,
                            MaxSelecoes = g.MaxEscolhasCaixaMontada,
                            Produtos = produtosDoTamanho
                                .Where(p => p.IdGrupo == g.IdGrupo)
                                .ToList()
                        })
                        .ToList();
                }

                // Used when no valid size was requested: the first size by Ordem, then Nome.
                var primeiroTamanho = tamanhos
                    .OrderBy(x => x.Ordem)
                    .ThenBy(x => x.Nome)
                    .FirstOrDefault();

                var tamanhoSelecionado = (idTamanhoValido.HasValue
                    ? tamanhos.FirstOrDefault(x => x.Id == idTamanhoValido.Value)
                    : null) ?? primeiroTamanho;

                // Marks the size as selected; its sections and divisions become the top-level
                // ones, and a size without divisions gets the single undivided option with Id 0.
                if (tamanhoSelecionado != null)
                {
                    tamanhoSelecionado.Selecionado = true;
                    secoes = tamanhoSelecionado.Secoes.ToList();
                    divisoes = tamanhoSelecionado.Divisoes.Count <= 0
                        ? [new DivisaoPresencialDTO
                        {
                            Id = 0,
                            Nome = "Inteira",
                            QuantidadePartes = 1
                        }]
                        : tamanhoSelecionado.Divisoes.ToList();
                }
            }
            // Extra groups are keyed by their own Id, so one shared by several assembly groups
            // appears once in the result.
            var extrasDaMontagem = new Dictionary<int, GrupoExtraMontagemDTO>();

            foreach (var idGrupoMontagem in idsGruposDaMontagem)
            {
                var gruposExtras = await _montagem
                    .BuscarGruposExtrasAtivosDoGrupoAsync(usuario.IdEmpresa, idGrupoMontagem);

                foreach (var grupoExtra in gruposExtras)
                {
                    // On later encounters the existing entry is reused, and that occurrence's
                    // extras are appended to it.
                    if (!extrasDaMontagem.TryGetValue(grupoExtra.Id, out GrupoExtraMontagemDTO? destino))
                    {
                        // A missing maximum quantity becomes 0.
                        destino = new GrupoExtraMontagemDTO
                        {
                            IdGrupoExtra = grupoExtra.Id,
                            Nome = grupoExtra.NomeGrupoExtra,
                            QuantidadeMaxima = grupoExtra.QuantidadeMaxima ?? 0,
                            PermiteUsoSabor = grupoExtra.PermiteUsoSabor
                        };

                        extrasDaMontagem.Add(destino.IdGrupoExtra, destino);
                    }

                    // Extras are priced for the validated size, or with no size when none is
                    // valid.
                    var extras = await _montagem
                        .BuscarExtrasAtivosPorGrupoExtraComValorTamanhoAsync(
                            usuario.IdEmpresa,
                            grupoExtra.Id,
                            idTamanhoValido);

                    // Only active extras are added; a missing default use count becomes 0.
                    foreach (var extra in extras.Where(x => x.Ativo))
                    {
                        destino.Extras.Add(new ExtraMontagemDTO
                        {
                            IdComplemento = extra.IdExtra,
                            Nome = extra.Nome,
                            Descricao = extra.Descricao,
                            Preco = extra.Valor,
                            UsoPadrao = extra.UsoPadrao ?? 0
                        });
                    }
                }
            }

            // IdGrupo comes from the chosen rule and may differ from idGrupo when the rules did
            // not list it; NomeGrupo is the rules' title. IdTamanhoSelecionado repeats the
            // selection above: the valid requested size, or else the first by Ordem and Nome, and
            // null when the group has no sizes.
            return new CaixaGrupoMontagemDTO
            {
                IdGrupo = regra.IdGrupo,
                NomeGrupo = regrasCompletas.Titulo,
                Agrupamento = grupo.Agrupamento,
                DivisaoMedia = empresa.DivisaoMedia,
                PermiteQuantidadePedido = empresa.PermiteQuantidadePedido,
                IdTamanhoSelecionado =
                    tamanhos.Count > 0
                        ? idTamanhoValido ?? tamanhos
                            .OrderBy(x => x.Ordem)
                            .ThenBy(x => x.Nome)
                            .Select(x => (int?)x.Id)
                            .FirstOrDefault()
                        : null,
                Tamanhos = tamanhos,
                Divisoes = divisoes,
                Secoes = secoes,
                GrupoExtras = extrasDaMontagem.Values.ToList()
            };
        }
    }
}
