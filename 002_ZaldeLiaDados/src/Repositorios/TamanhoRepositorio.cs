/*
 * Reads and writes sizes (Tamanho) through Entity Framework Core, along with their links to
 * divisions, groups and products. Reads filter by company and hide soft-deleted rows, and results
 * are ordered by Ordem. The Upsert methods serve bulk import: each loads the existing rows that
 * could match a key, updates matches on the tracked entities, adds the rest, and saves once. The
 * Listar methods do the reverse for export, projecting untracked rows keyed by CodigoTerceiro. All
 * methods share one injected context, and every write method ends with its own SaveChangesAsync
 * when it has work to save.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios
{
    public class TamanhoRepositorio : ITamanhoRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public TamanhoRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The company filter means an id belonging to another company, or a soft-deleted size,
        /// returns null. GrupoTamanhos is loaded with the size.
        /// </summary>
        public async Task<Tamanho?> BuscarPorIdAsync(int id, int idEmpresa)
        {
            return await _context.Tamanhos
                .Where(t => t.IdEmpresa == idEmpresa && t.Id == id && !t.Excluido)
                .Include(t => t.GrupoTamanhos)
                .OrderBy(t => t.Ordem)
                .FirstOrDefaultAsync();
        }

        public async Task<List<Tamanho>> BuscarTodosAsync(int idEmpresa)
        {
            return await _context.Tamanhos
                .Where(t => t.IdEmpresa == idEmpresa && !t.Excluido)
                .Include(t => t.GrupoTamanhos)
                .OrderBy(t => t.Ordem)
                .ToListAsync();
        }

        /// <summary>
        /// A blank or whitespace nome adds no name filter, and a null status returns both active
        /// and inactive sizes. The name match lowercases both sides, so "GG" finds "gg".
        /// </summary>
        public async Task<List<Tamanho>> BuscarTodosFiltradoAsync(int idEmpresa, string? nome = null, bool? status = null)
        {
            var query = _context.Tamanhos
                .Where(t => t.IdEmpresa == idEmpresa && !t.Excluido)
                .AsQueryable();

            if (!string.IsNullOrWhiteSpace(nome))
            {
                query = query.Where(t => t.Nome.ToLower().Contains(nome.ToLower()));
            }

            if (status.HasValue)
            {
                query = query.Where(t => t.Ativo == status);
            }

            return await query.OrderBy(t => t.Ordem).ToListAsync();
        }

        /// <summary>
        /// An Id of 0 marks a new size, which gets added. Any other Id is only saved if this
        /// context is already tracking that entity, for example after BuscarPorIdAsync loaded it.
        /// </summary>
        public async Task SalvarAsync(Tamanho entidade)
        {
            if (entidade.Id == 0)
            {
                _context.Tamanhos.Add(entidade);
            }

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// FindAsync looks up by primary key alone, with no company check. This is a soft delete:
        /// the row stays, marked Excluido and inactive. An unknown id does nothing and does not
        /// save.
        /// </summary>
        public async Task ExcluirAsync(int id)
        {
            var tamanho = await _context.Tamanhos.FindAsync(id);
            if (tamanho != null)
            {
                tamanho.Excluido = true;
                tamanho.Ativo = false;
                tamanho.DataAlteracao = DateTime.UtcNow;
                _context.Tamanhos.Update(tamanho);
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Only active links count, and there is no company filter.
        /// </summary>
        public async Task<List<int>> BuscarIdsDivisoesPorTamanhoAsync(int idTamanho)
        {
            return await _context.TamanhoDivisaos
                .Where(td => td.IdTamanho == idTamanho && td.Ativo)
                .Select(td => td.IdDivisao)
                .ToListAsync();
        }

        /// <summary>
        /// Links are deactivated rather than removed. The rows stay, so AdicionarOuAtivarAsync can
        /// later reactivate the same row instead of inserting a second one.
        /// </summary>
        public async Task InativarTodosPorTamanhoAsync(int idTamanho, int idEmpresa)
        {
            var lista = await _context.TamanhoDivisaos
                .Where(td => td.IdTamanho == idTamanho && td.IdEmpresa == idEmpresa && td.Ativo)
                .ToListAsync();

            foreach (var td in lista)
            {
                td.Ativo = false;
                td.DataAlteracao = DateTime.Now;
            }

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The lookup ignores Ativo and company, so any earlier link for this pair is reused. A new
        /// link takes its company from the user.
        /// </summary>
        public async Task AdicionarOuAtivarAsync(int idTamanho, int idDivisao, Usuario usuario)
        {
            var existente = await _context.TamanhoDivisaos
                .FirstOrDefaultAsync(td => td.IdTamanho == idTamanho && td.IdDivisao == idDivisao);

            if (existente != null)
            {
                existente.Ativo = true;
                existente.DataAlteracao = DateTime.Now;
                existente.IdUsuarioAlteracao = usuario.Id;
            }
            else
            {
                _context.TamanhoDivisaos.Add(new TamanhoDivisao
                {
                    IdEmpresa = usuario.IdEmpresa,
                    IdTamanho = idTamanho,
                    IdDivisao = idDivisao,
                    Ativo = true,
                    DataCriacao = DateTime.Now,
                    IdUsuarioCriacao = usuario.Id
                });
            }

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the Divisao entity of each active link for the size.
        /// </summary>
        public async Task<List<Divisao>> BuscarDivisoesPorTamanhoAsync(int idTamanho)
        {
            return await _context.TamanhoDivisaos
                .Where(td => td.IdTamanho == idTamanho && td.Ativo)
                .Include(td => td.Divisao)
                .Select(td => td.Divisao)
                .ToListAsync();
        }

        // =========================================================
        // Importação / Exportação (helpers do orquestrador)
        // =========================================================

        public async Task UpsertProdutoTamanhosAsync(IEnumerable<ProdutoTamanho>? itens)
        {
            // A null or empty batch returns before any database access.
            var lista = itens?.ToList() ?? new List<ProdutoTamanho>();
            if (lista.Count == 0) return;

            // The batch is treated as single-company. The first item's company limits the lookup
            // and is stamped on every new row.
            var idEmpresa = lista.First().IdEmpresa;
            var idsProduto = lista.Select(x => x.IdProduto).Distinct().ToList();
            var idsTamanho = lista.Select(x => x.IdTamanho).Distinct().ToList();

            // Contains becomes a SQL IN on both id lists. This can load pairs that are not in the
            // batch; the dictionary then matches exact pairs.
            var existentes = await _context.ProdutoTamanhos
                .Where(pt => pt.IdEmpresa == idEmpresa &&
                             idsProduto.Contains(pt.IdProduto) &&
                             idsTamanho.Contains(pt.IdTamanho))
                .ToListAsync();

            // ToDictionary throws if the database already holds two rows for the same product and
            // size.
            var dict = existentes.ToDictionary(k => (k.IdProduto, k.IdTamanho), v => v);

            var agora = DateTime.UtcNow;
            var paraInserir = new List<ProdutoTamanho>();

            foreach (var it in lista)
            {
                // Updating the tracked entity is enough; EF Core detects the changed values when
                // SaveChangesAsync runs.
                if (dict.TryGetValue((it.IdProduto, it.IdTamanho), out var e))
                {
                    e.Valor = it.Valor;
                    e.Ordem = it.Ordem;
                    e.Ativo = it.Ativo;
                    // The item's creator id wins when it is nonzero; otherwise its alteration id
                    // is used.
                    e.IdUsuarioAlteracao = it.IdUsuarioCriacao != 0 ?
                        it.IdUsuarioCriacao :
                        it.IdUsuarioAlteracao;
                    e.DataAlteracao = agora;
                }
                else
                {
                    it.IdEmpresa = idEmpresa;
                    it.DataCriacao = it.DataCriacao == default ? agora : it.DataCriacao;
                    paraInserir.Add(it);
                    // Registering the new item makes a repeated pair later in the batch update it
                    // instead of adding it twice. For example, two items for product 1 and size 2:
                    // the first is queued for insert, and the second copies its Valor, Ordem and
                    // Ativo onto that same object.
                    dict[(it.IdProduto, it.IdTamanho)] = it;
                }
            }

            if (paraInserir.Count > 0)
                await _context.ProdutoTamanhos.AddRangeAsync(paraInserir);

            await _context.SaveChangesAsync();
        }

        public async Task UpsertTamanhosAsync(IEnumerable<Tamanho>? itens)
        {
            var lista = itens?.ToList() ?? new List<Tamanho>();
            if (lista.Count == 0) return;

            var idEmpresa = lista.First().IdEmpresa;

            // Nome modelo: CodigoTerceiro quando vier; senão Nome.
            var chaves = lista.Select(t => (t.CodigoTerceiro ?? t.Nome ?? "").Trim().ToUpperInvariant())
                              .Distinct()
                              .ToList();

            // All of the company's sizes are loaded, soft-deleted ones included, so an import can
            // bring back a deleted size (Excluido is reset below).
            var existentes = await _context.Tamanhos
                .Where(t => t.IdEmpresa == idEmpresa)
                .ToListAsync();

            // The key is CodigoTerceiro when present, otherwise Nome, trimmed and upper-cased; " p
            // " and "P" both become "P". Two existing rows with the same key make ToDictionary
            // throw.
            var dict = existentes.ToDictionary(
                t => (t.CodigoTerceiro ?? t.Nome ?? "").Trim().ToUpperInvariant(),
                t => t);

            var agora = DateTime.UtcNow;
            var paraInserir = new List<Tamanho>();

            foreach (var it in lista)
            {
                var chave = (it.CodigoTerceiro ?? it.Nome ?? "").Trim().ToUpperInvariant();
                // Items whose key is empty after trimming are skipped.
                if (string.IsNullOrEmpty(chave)) continue;

                if (dict.TryGetValue(chave, out var e))
                {
                    e.Nome = it.Nome;
                    e.Descricao = it.Descricao;
                    e.Ordem = it.Ordem;
                    e.Ativo = it.Ativo;
                    // An existing third-party code is never overwritten; it is only filled in when
                    // blank.
                    if (string.IsNullOrWhiteSpace(e.CodigoTerceiro))
                        e.CodigoTerceiro = it.CodigoTerceiro;
                    e.DataAlteracao = agora;
                    e.IdUsuarioAlteracao = it.IdUsuarioAlteracao ?? it.IdUsuarioCriacao;
                    e.Excluido = false;
                }
                else
                {
                    it.DataCriacao = it.DataCriacao == default ? agora : it.DataCriacao;
                    it.Excluido = false;
                    paraInserir.Add(it);
                    // Registering the new item lets later items with the same key update it
                    // instead of inserting it again.
                    dict[chave] = it;
                }
            }

            if (paraInserir.Any())
                await _context.Tamanhos.AddRangeAsync(paraInserir);

            await _context.SaveChangesAsync();
        }

        public async Task UpsertGrupoTamanhosAsync(IEnumerable<GrupoTamanho>? itens)
        {
            var lista = itens?.ToList() ?? new List<GrupoTamanho>();
            if (lista.Count == 0) return;

            var idGrupos = lista.Select(x => x.IdGrupo).Distinct().ToList();
            var idTamanhos = lista.Select(x => x.IdTamanho).Distinct().ToList();

            // There is no company filter; matching is by group and size id only.
            var existentes = await _context.GrupoTamanhos
                .Where(gt => idGrupos.Contains(gt.IdGrupo) && idTamanhos.Contains(gt.IdTamanho))
                .ToListAsync();

            var dict = existentes.ToDictionary(x => (x.IdGrupo, x.IdTamanho));

            var paraInserir = new List<GrupoTamanho>();

            foreach (var it in lista)
            {
                if (dict.TryGetValue((it.IdGrupo, it.IdTamanho), out var e))
                {
                    // For an existing link only Ativo changes. New items are inserted exactly as
                    // given, with no timestamps set.
                    e.Ativo = it.Ativo;
                }
                else
                {
                    paraInserir.Add(it);
                    dict[(it.IdGrupo, it.IdTamanho)] = it;
                }
            }

            if (paraInserir.Any())
                await _context.GrupoTamanhos.AddRangeAsync(paraInserir);

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The rows are read without tracking, and sizes with the same Ordem are ordered by Nome.
        /// </summary>
        public async Task<List<ZaldeLia.Dados.Interfaces.TamanhoRow>> ListarTamanhosAsync(int idEmpresa)
        {
            return await _context.Set<Tamanho>()
                .AsNoTracking()
                .Where(t => t.IdEmpresa == idEmpresa && !t.Excluido)
                .OrderBy(t => t.Ordem).ThenBy(t => t.Nome)
                .Select(t => new ZaldeLia.Dados.Interfaces.TamanhoRow
                {
                    Codigo = t.CodigoTerceiro,
                    Nome = t.Nome,
                    Descricao = t.Descricao,
                    Ordem = t.Ordem,
                    Ativo = t.Ativo
                })
                .ToListAsync();
        }

        /// <summary>
        /// The company comes from the link's group, and inactive links are included.
        /// </summary>
        public async Task<List<ZaldeLia.Dados.Interfaces.GrupoTamanhoRow>> ListarGrupoTamanhosAsync(int idEmpresa)
        {
            return await _context.Set<GrupoTamanho>()
                .AsNoTracking()
                .Where(gt => gt.Grupo.IdEmpresa == idEmpresa)
                .OrderBy(gt => gt.Grupo.CodigoTerceiro).ThenBy(gt => gt.Tamanho.Ordem)
                .Select(gt => new ZaldeLia.Dados.Interfaces.GrupoTamanhoRow
                {
                    CodigoGrupo = gt.Grupo.CodigoTerceiro,
                    CodigoTamanho = gt.Tamanho.CodigoTerceiro,
                    Ordem = gt.Tamanho.Ordem,
                    Ativo = gt.Ativo
                })
                .ToListAsync();
        }

        /// <summary>
        /// The company comes from the link's product. The exported codes let an import match
        /// products and sizes by CodigoTerceiro instead of database ids.
        /// </summary>
        public async Task<List<ZaldeLia.Dados.Interfaces.ProdutoTamanhoRow>> ListarProdutoTamanhosAsync(int idEmpresa)
        {
            return await _context.Set<ProdutoTamanho>()
                .AsNoTracking()
                .Where(pt => pt.Produto.IdEmpresa == idEmpresa)
                .OrderBy(pt => pt.Produto.CodigoTerceiro).ThenBy(pt => pt.Ordem)
                .Select(pt => new ZaldeLia.Dados.Interfaces.ProdutoTamanhoRow
                {
                    CodigoProduto = pt.Produto.CodigoTerceiro, // Interliga pelo CodigoTerceiro
                    CodigoTamanho = pt.Tamanho.CodigoTerceiro, // Interliga pelo CodigoTerceiro
                    Valor = pt.Valor,
                    Ordem = pt.Ordem,
                    Ativo = pt.Ativo
                })
                .ToListAsync();
        }
    }
}
