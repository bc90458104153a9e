/*
 * Persists and queries product groups, their size rows and related products through one EF Core
 * context, scoped by company id. A group save either inserts it or copies the sent values onto the
 * stored row and reconciles its size rows. Most reads leave out soft-deleted groups, and deletes
 * here only set the Excluido flag. The batch methods only stage changes in the shared change
 * tracker, so SaveChangesAsync must be called afterwards to write them. ExportarGruposAsync turns
 * active groups into GrupoImportadoDTO rows, deriving a fraction code from each group's division
 * codes.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class GrupoProdutoRepositorio : IGrupoProdutoRepositorio
    {
        /// <summary>
        /// Shared by every method, so entities tracked by one call stay tracked for later calls and
        /// are written by any later SaveChangesAsync.
        /// </summary>
        private readonly ZaldeLiaDbContext _context;

        public GrupoProdutoRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Takes one of three paths: Id 0 inserts a new group, an Id with no stored row inserts the
        /// group with that Id, and an Id that is found updates the stored group and reconciles its
        /// size rows. On insert it returns the argument; on update it returns the tracked stored
        /// entity.
        /// </summary>
        public async Task<Grupo> SalvarGrupoAsync(Grupo grupo)
        {
            if (grupo is null)
                throw new ArgumentNullException(nameof(grupo));

            if (grupo.Id == 0)
            {
                _context.Grupos.Add(grupo);

                if (grupo.GrupoTamanhos is not null && grupo.GrupoTamanhos.Count > 0)
                {
                    foreach (var gt in grupo.GrupoTamanhos.ToList())
                    {
                        // Clears any group id the caller set, so the foreign key is taken from the
                        // new group through the navigation when the graph is saved.
                        gt.IdGrupo = 0;
                        _context.Entry(gt).State = EntityState.Added;
                    }
                }
                else
                {
                    // An empty size collection becomes null, so the returned group carries null
                    // rather than an empty list.
                    grupo.GrupoTamanhos = null;
                }

                await _context.SaveChangesAsync();
                return grupo;
            }

            var atual = await _context.Grupos
                .Include(g => g.GrupoTamanhos)
                .FirstOrDefaultAsync(g => g.Id == grupo.Id);

            // The Id was given but no row has it. The group is inserted with the caller's Id, and
            // unlike the Id 0 path the size rows keep whatever IdGrupo they carry.
            if (atual is null)
            {
                _context.Grupos.Add(grupo);

                if (grupo.GrupoTamanhos is not null && grupo.GrupoTamanhos.Count > 0)
                {
                    foreach (var gt in grupo.GrupoTamanhos.ToList())
                    {
                        _context.Entry(gt).State = EntityState.Added;
                    }
                }
                else
                {
                    grupo.GrupoTamanhos = null;
                }

                await _context.SaveChangesAsync();
                return grupo;
            }

            // SetValues copies only scalar properties onto the tracked group, not navigations,
            // which is why the size rows are reconciled separately below.
            _context.Entry(atual).CurrentValues.SetValues(grupo);
            _context.Entry(atual).State = EntityState.Modified;

            // If the caller sends a null or empty size list, the stored size rows are left as they
            // are and none are deleted.
            if (grupo.GrupoTamanhos is not null && grupo.GrupoTamanhos.Count > 0)
            {
                var enviados = grupo.GrupoTamanhos.ToList();
                var atuais = (atual.GrupoTamanhos ?? new List<GrupoTamanho>()).ToList();
                // Index of stored size rows by Id, for matching the ones that were sent.
                var atuaisMap = atuais.Where(x => x.Id > 0).ToDictionary(x => x.Id);

                foreach (var item in enviados)
                {
                    // Example: stored sizes {5, 6}, sent {0, 5, 9}. Row 0 is added, row 5 is
                    // updated from the sent values, row 9 is attached and saved as an update
                    // pointing at this group, and row 6 is deleted below.
                    if (item.Id == 0)
                    {
                        item.IdGrupo = atual.Id;
                        _context.Entry(item).State = EntityState.Added;
                    }
                    else if (atuaisMap.TryGetValue(item.Id, out var existente))
                    {
                        _context.Entry(existente).CurrentValues.SetValues(item);
                        existente.IdGrupo = atual.Id;
                        _context.Entry(existente).State = EntityState.Modified;
                    }
                    else
                    {
                        // A sent Id that is not among this group's loaded sizes is saved as an
                        // UPDATE of that Id with this group's id.
                        item.IdGrupo = atual.Id;
                        _context.Attach(item);
                        _context.Entry(item).State = EntityState.Modified;
                    }
                }

                // Only positive Ids count as sent, so new rows never protect a stored row from
                // deletion.
                var idsEnviados = new HashSet<int>(enviados.Where(x => x.Id > 0).Select(x => x.Id));
                var paraRemover = atuais.Where(x => x.Id > 0 && !idsEnviados.Contains(x.Id)).ToList();

                foreach (var rem in paraRemover)
                {
                    _context.Entry(rem).State = EntityState.Deleted;
                }
            }

            await _context.SaveChangesAsync();
            return atual;
        }

        public async Task<Grupo?> BuscarPorIdComTamanhosAsync(int id)
        {
            return await _context.Grupos
                .Include(g => g.GrupoTamanhos)
                .FirstOrDefaultAsync(g => g.Id == id);
        }

        public async Task<Grupo?> BuscarPorIdAsync(int id)
        {
            // FindAsync returns an already tracked instance if one exists and only queries the
            // database otherwise.
            return await _context.Grupos.FindAsync(id);
        }

        public async Task<EmpresaContratante?> BuscarPorIdEmpresaAsync(int id)
        {
            return await _context.EmpresaContratantes.FindAsync(id);
        }

        /// <summary>
        /// An empty result is not an exception: it comes back as an empty list with Sucesso false
        /// and a message. Groups that are found are sorted by name.
        /// </summary>
        public async Task<(List<Grupo> Grupos, bool Sucesso, string MensagemErro)> BuscarGrupoPorIdEmpresaAsync(int idEmpresa)
        {
            var grupos = await _context.Grupos
                .Where(g => g.IdEmpresa == idEmpresa && !g.Excluido)
                .OrderBy(g => g.Nome)
                .ToListAsync();

            if (grupos == null || grupos.Count == 0)
            {
                return (new List<Grupo>(), false, "Nenhum grupo encontrado para esta empresa.");
            }

            return (grupos, true, "Grupos localizados com sucesso.");
        }

        public async Task<Grupo?> ConsultaGrupoAsync(Usuario usuario, int idGrupo)
        {
            return await _context.Grupos
                .FirstOrDefaultAsync(g => g.Id == idGrupo && g.IdEmpresa == usuario.IdEmpresa && !g.Excluido);
        }

        public async Task<List<Grupo>> BuscarTodosGruposComImagemAsync(Usuario usuario)
        {
            return await _context.Grupos
                .AsNoTracking()
                .Where(g => g.IdEmpresa == usuario.IdEmpresa && !g.Excluido)
                .Include(g => g.GrupoImagems)
                .ToListAsync();
        }

        /// <summary>
        /// Both filters are optional. A blank consulta or a null status skips that condition.
        /// Example: consulta "  Pizza " becomes "pizza" and matches a group named "Pizzas Doces".
        /// </summary>
        public async Task<List<Grupo>> BuscarTodosGruposComImagemFiltradoAsync(Usuario usuario,
                                                                              string? consulta,
                                                                              bool? status)
        {
            var consultaNormalizada = consulta?.Trim().ToLower();

            return await _context.Grupos
                .AsNoTracking()
                .Where(g =>
                    g.IdEmpresa == usuario.IdEmpresa &&
                    !g.Excluido &&
                    (string.IsNullOrWhiteSpace(consultaNormalizada) ||
                     g.Nome.ToLower().Contains(consultaNormalizada)) &&
                    (!status.HasValue || g.Status == status.Value))
                .Include(g => g.GrupoImagems)
                .ToListAsync();
        }

        /// <summary>
        /// Unlike the other image queries, this one also requires Status true.
        /// </summary>
        public async Task<List<Grupo>> BuscarTodosGruposComImagemPorEmpresaAsync(EmpresaContratante empresa)
        {
            return await _context.Grupos
                .AsNoTracking()
                .Where(g => g.IdEmpresa == empresa.Id && g.Status == true && !g.Excluido)
                .Include(g => g.GrupoImagems)
                .ToListAsync();
        }

        /// <summary>
        /// Soft delete: sets the group as excluded and inactive and saves at once. An unknown id
        /// does nothing. Neither company nor the current Excluido value is checked, and the group's
        /// products are not touched here.
        /// </summary>
        public async Task ExcluirGrupoAsync(int idGrupo)
        {
            var grupo = await _context.Grupos
                .FirstOrDefaultAsync(g => g.Id == idGrupo);
            if (grupo != null)
            {
                grupo.Excluido = true;
                grupo.Status = false;
                grupo.DataAlteracao = DateTime.UtcNow;
                _context.Grupos.Update(grupo);
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Codes are trimmed, upper-cased and de-duplicated first. An empty set returns an empty
        /// list without querying. With incluirExcluidos true, global query filters are bypassed,
        /// and since Excluido is not checked here, deleted groups are returned as well.
        /// </summary>
        public async Task<List<Grupo>> BuscarPorCodigosAsync(int idEmpresa, IEnumerable<string> codigos, bool incluirExcluidos = true)
        {
            var set = codigos?.Where(c => !string.IsNullOrWhiteSpace(c))
                .Select(c => c.Trim().ToUpperInvariant())
                .Distinct()
                .ToList() ?? new List<string>();

            if (set.Count == 0)
                return new List<Grupo>();

            IQueryable<Grupo> q = _context.Grupos.AsNoTracking();

            if (incluirExcluidos)
                q = q.IgnoreQueryFilters();

            q = q.Where(g =>
                g.IdEmpresa == idEmpresa &&
                g.CodigoTerceiro != null &&
                set.Contains(g.CodigoTerceiro.Trim().ToUpper())
            );

            return await q.ToListAsync();
        }

        /// <summary>
        /// Only stages inserts and updates in the tracker. Nothing reaches the database until
        /// SaveChangesAsync is called.
        /// </summary>
        public async Task SalvarGruposEmLoteAsync(List<Grupo> novos, List<Grupo> atualizar)
        {
            if (novos != null && novos.Count > 0)
                _context.Grupos.AddRange(novos);

            if (atualizar != null && atualizar.Count > 0)
                _context.Grupos.UpdateRange(atualizar);
        }

        /// <summary>
        /// Splits by Id: 0 is added and positive is updated, so a negative Id is ignored. Staging
        /// only, like the overload above.
        /// </summary>
        public async Task SalvarGruposEmLoteAsync(List<Grupo> grupos)
        {
            if (grupos == null || grupos.Count == 0)
                return;

            var novos = grupos.Where(g => g.Id == 0).ToList();
            var atualizar = grupos.Where(g => g.Id > 0).ToList();

            if (novos.Count > 0)
                _context.Grupos.AddRange(novos);

            if (atualizar.Count > 0)
                _context.Grupos.UpdateRange(atualizar);
        }

        /// <summary>
        /// Each product is added when its Id is 0 and updated otherwise. It is only staged, and
        /// SaveChangesAsync commits it.
        /// </summary>
        public async Task SalvarProdutosEmLoteAsync(List<Produto> produtos)
        {
            foreach (var p in produtos)
            {
                if (p.Id == 0)
                    _context.Produtos.Add(p);
                else
                    _context.Produtos.Update(p);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Commits everything staged by the batch methods, along with any other pending change in
        /// the shared context.
        /// </summary>
        public async Task SaveChangesAsync()
        {
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Synchronous, unlike its neighbours. A group with no code adds a null entry, because the
        /// null-forgiving operator filters nothing.
        /// </summary>
        public List<string> BuscarCodigosGrupoExistentes(int idEmpresa)
        {
            return _context.Grupos
                .Where(g => g.IdEmpresa == idEmpresa && !g.Excluido)
                .Select(g => g.CodigoTerceiro!)
                .Distinct()
                .ToList();
        }

        public async Task<List<string>> BuscarCodigosProdutoExistentes(int idEmpresa)
        {
            return await _context.Produtos
                .Where(g => g.IdEmpresa == idEmpresa && !g.Excluido)
                .Select(p => p.CodigoTerceiro!)
                .Distinct()
                .ToListAsync();
        }

        /// <summary>
        /// Loads the fraction rules once, maps each fraction code to its set of division codes,
        /// then queries active groups with their active division codes and extra-group codes and
        /// resolves both fields in memory.
        /// </summary>
        public async Task<List<GrupoImportadoDTO>> ExportarGruposAsync(int idEmpresa)
        {
            // 1) Mapa de fraciona carregado uma única vez (evita N+1)
            var regrasFraciona = await _context.Set<FracionamentoRegra>()
                .AsNoTracking()
                .Where(r => r.Ativo && r.IdEmpresa == idEmpresa)
                .OrderBy(r => r.CodigoFraciona)
                .ThenBy(r => r.Ordem)
                .ToListAsync();

            // A company with no active rules of its own falls back to the rules stored under
            // company id 1.
            if (regrasFraciona.Count == 0)
            {
                regrasFraciona = await _context.Set<FracionamentoRegra>()
                    .AsNoTracking()
                    .Where(r => r.Ativo && r.IdEmpresa == 1)
                    .OrderBy(r => r.CodigoFraciona)
                    .ThenBy(r => r.Ordem)
                    .ToListAsync();
            }

            // Key is the trimmed, upper-cased fraction code; value is the set of its non-blank,
            // upper-cased division codes. Example: two rules for code "a" with divisions "x" and "
            // y" give "A" → {"X", "Y"}.
            var mapaProjecaoFinal = regrasFraciona
                .GroupBy(r => (r.CodigoFraciona ?? "").Trim().ToUpperInvariant())
                .ToDictionary(
                    g => g.Key,
                    g => g.Select(x => (x.CodigoDivisao ?? "").Trim().ToUpperInvariant())
                          .Where(s => !string.IsNullOrWhiteSpace(s))
                          .Distinct()
                          .OrderBy(s => s)
                          .ToHashSet()
                );

            // Returns the first fraction code whose division set equals the group's set exactly.
            // If there is no exact match, it checks the fixed codes in the order shown and
            // defaults to "1". Example: divisions ["s2 ", "S3"] with no exact match give "T",
            // because S3 is checked before S2.
            string ResolverProjecaoFinalPre(IReadOnlyCollection<string> codsDivisao)
            {
                var set = new HashSet<string>(
                    codsDivisao.Where(s => !string.IsNullOrWhiteSpace(s))
                               .Select(s => s.Trim().ToUpperInvariant())
                );

                // If two fraction codes have identical division sets, whichever the dictionary
                // yields first wins.
                foreach (var kv in mapaProjecaoFinal)
                    if (set.SetEquals(kv.Value)) return kv.Key;

                if (set.Contains("U1")) return "1";
                if (set.Contains("S4")) return "Q";
                if (set.Contains("S3")) return "T";
                if (set.Contains("S2")) return "0";

                return "1";
            }

            // Runs as one SQL projection over active, non-deleted groups. Only divisions flagged
            // Ativo count toward the fraction code.
            var query = _context.Grupos
                .AsNoTracking()
                .Where(g => g.IdEmpresa == idEmpresa && g.Status && !g.Excluido)
                .Select(g => new
                {
                    g.CodigoTerceiro,
                    g.Nome,
                    g.Agrupamento,
                    Divisoes = g.GrupoDivisoes
                        .Where(d => d.Ativo)
                        .Select(d => d.Divisao.CodigoTerceiro)
                        .Distinct()
                        .ToList(),
                    ListaCodigosGrupoExtra = g.GrupoExtraGrupos
                        .Select(rel => rel.GrupoExtra.CodigoTerceiro)
                        .Distinct()
                        .ToList()
                });

            // 2) Materializa e só então projeta em memória (sem reexecutar no banco)
            var lista = await query.ToListAsync();

            // Projected after materialization, so the local resolvers run in memory. Sorting is by
            // name, and a blank Agrupamento becomes null.
            var resultado = lista
                .Select(g => new GrupoImportadoDTO
                {
                    Codigo = g.CodigoTerceiro,
                    Nome = g.Nome,
                    Fraciona = ResolverProjecaoFinalPre(g.Divisoes),
                    Agrupamento = string.IsNullOrWhiteSpace(g.Agrupamento) ? null : g.Agrupamento.Trim(),
                    Lista_Complemento = ResolverListaComplemento(g.ListaCodigosGrupoExtra)
                })
                .OrderBy(x => x.Nome)
                .ToList();

            return resultado;
        }

        public async Task<Produto?> BuscarProdutoPorCodigoAsync(int idEmpresa, string codigoTerceiro)
        {
            // Exact code match with no Excluido filter, so soft-deleted products are found too.
            return await _context.Produtos.FirstOrDefaultAsync(p => p.IdEmpresa == idEmpresa && p.CodigoTerceiro == codigoTerceiro);
        }

        /// <summary>
        /// Soft-deletes every product of the group, whatever its company or current state, stamps
        /// the user and UTC time, and saves immediately.
        /// </summary>
        public async Task ExcluirProdutosPorGrupoAsync(int idGrupo, int idUsuario)
        {
            var produtos = await _context.Produtos.Where(p => p.IdGrupo == idGrupo).ToListAsync();
            foreach (var produto in produtos)
            {
                produto.Excluido = true;
                produto.Status = false;
                produto.IdUsuarioAlteracao = idUsuario;
                produto.DataAlteracao = DateTime.UtcNow;
            }
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<Produto>> BuscarProdutosPorPrefixoCodigoAsync(int idEmpresa, string prefixo)
        {
            prefixo = (prefixo ?? "").Trim();
            // The underscore is escaped with the backslash passed as escape character, so it is
            // matched literally. ILike makes the match case-insensitive. Example: "ABC" gives
            // "ABC\_%", which matches "abc_01" but not "ABC01".
            var pattern = prefixo + "\\_%"; // prefixo_%

            return await _context.Produtos.AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa
                         && !p.Excluido
                         && p.CodigoTerceiro != null
                         && EF.Functions.ILike(p.CodigoTerceiro!, pattern, "\\"))
                .ToListAsync();
        }

        /// <summary>
        /// Same pattern matching as the prefix search: codes that begin with the trimmed base
        /// followed by a literal underscore.
        /// </summary>
        public async Task<IEnumerable<Produto>> BuscarProdutosPorBaseCodigoAsync(int idEmpresa, string codigoBase)
        {
            codigoBase = (codigoBase ?? "").Trim();
            var pattern = codigoBase + "\\_%"; // base_%

            return await _context.Produtos.AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa
                            && !p.Excluido
                            && p.CodigoTerceiro != null
                            && EF.Functions.ILike(p.CodigoTerceiro!, pattern, "\\"))
                .ToListAsync();
        }

        /// <summary>
        /// Tracked query, so the returned graph can be changed and saved. It loads the promotion
        /// with its rules and the size rows with their Tamanho.
        /// </summary>
        public async Task<Grupo?> ObterGrupoComPromocaoAsync(Usuario usuario, int idGrupo)
        {
            return await _context.Grupos
                .Include(g => g.Promocao).ThenInclude(p => p.Regras) // carrega promoção + regras
                .Include(g => g.GrupoTamanhos).ThenInclude(gt => gt.Tamanho)
                .FirstOrDefaultAsync(g => g.Id == idGrupo && g.IdEmpresa == usuario.IdEmpresa && !g.Excluido);
        }

        /// <summary>
        /// No tracking and no Excluido filter. Both Include chains start from Grupo so that images
        /// and sizes with Tamanho are loaded on the same group.
        /// </summary>
        public async Task<List<Produto>> BuscarProdutosComGrupoAsync(int idEmpresa)
        {
            return await _context.Set<Produto>()
                .AsNoTracking()
                .Where(p => p.IdEmpresa == idEmpresa)
                .Include(p => p.Grupo).ThenInclude(g => g.GrupoImagems)
                .Include(p => p.Grupo).ThenInclude(g => g.GrupoTamanhos).ThenInclude(gt => gt.Tamanho)
                .Include(p => p.ProdutoTamanhos).ThenInclude(pt => pt.Tamanho)
                .ToListAsync();
        }

        /// <summary>
        /// Keeps the text before the first hyphen. Example: " G12-Extra " gives "G12". A leading
        /// hyphen (index 0) or no hyphen returns the whole trimmed value, and a blank input gives
        /// null.
        /// </summary>
        internal static string? NormalizarCodigoGrupoExtra(string? codigoGrupoExtra)
        {
            if (string.IsNullOrWhiteSpace(codigoGrupoExtra))
                return null;

            var valor = codigoGrupoExtra.Trim();
            var idxHifen = valor.IndexOf('-');

            if (idxHifen <= 0)
                return valor;

            return valor[..idxHifen];
        }


        /// <summary>
        /// Takes the first non-blank trimmed code in sort order, then normalizes it. Example:
        /// ["B7-x", "A3-y"] gives "A3". If every entry is blank, FirstOrDefault yields null and so
        /// does the result.
        /// </summary>
        internal static string? ResolverListaComplemento(IReadOnlyCollection<string>? codsGrupoExtra)
        {
            if (codsGrupoExtra is null || codsGrupoExtra.Count == 0)
                return null;

            return NormalizarCodigoGrupoExtra(codsGrupoExtra
                .Where(static s => !string.IsNullOrWhiteSpace(s))
                .Select(static s => s.Trim())
                .OrderBy(static s => s)
                .FirstOrDefault());
        }
    }
}
