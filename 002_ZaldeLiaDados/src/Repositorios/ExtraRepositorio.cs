/*
 * Entity Framework Core data access for Extra records of a company, plus one lookup of the
 * contracting company. The save path trims the third-party code and detaches any other tracked
 * instance with the same key or code before attaching and saving. The read paths mostly filter by
 * IdEmpresa and the Excluido flag and run untracked. The last three methods build per-extra maps
 * of limit settings and sold quantities for a set of ids. Every method shares the one injected
 * context, so entities tracked by an earlier call on the same instance are still there when
 * SalvarExtraAsync runs.
 */
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Pedido;
using ZaldeLia.Entidades.Produto;
using Npgsql;

namespace ZaldeLia.Dados.Repositorios
{
    public class ExtraRepositorio : IExtraRepositorio
    {
        /// <summary>
        /// Tracked entities stay in this context between calls, which is why the save path inspects
        /// Extras.Local before attaching.
        /// </summary>
        private readonly ZaldeLiaDbContext _context;

        public ExtraRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// A null code is stored as an empty string. An Id of 0 inserts the extra, and any other
        /// Id, negative ones included, updates it. The same instance is returned after
        /// SaveChangesAsync.
        /// </summary>
        public async Task<Extra> SalvarExtraAsync(Extra extra)
        {
            extra.CodigoTerceiro = (extra.CodigoTerceiro ?? string.Empty).Trim();

            // 1) Qualquer entidade Extra já rastreada com o mesmo Id: destacar (evita dois objetos com a mesma PK).
            if (extra.Id > 0)
            {
                // Local only looks at entities already in the change tracker and sends no query.
                // Leaving a second instance with the same key tracked would make the Attach below
                // fail.
                var porId = _context.Extras.Local.FirstOrDefault(e => e.Id == extra.Id);
                if (porId != null && !ReferenceEquals(porId, extra))
                    _context.Entry(porId).State = EntityState.Detached;
            }

            // 2) Outro objeto em .Local com o mesmo índice único (IdEmpresa+CodigoTerceiro): destacar o outro.
            if (!string.IsNullOrWhiteSpace(extra.CodigoTerceiro))
            {
                // This runs in memory over tracked objects, so the trim and ToUpper use .NET
                // string rules. For example, a tracked " abc " in the same company matches an
                // incoming "ABC" and gets detached.
                var porCod = _context.Extras.Local.FirstOrDefault(e =>
                    e.IdEmpresa == extra.IdEmpresa
                    && (e.CodigoTerceiro ?? "").Trim().ToUpper() == extra.CodigoTerceiro.Trim().ToUpper());
                if (porCod != null && !ReferenceEquals(porCod, extra))
                    _context.Entry(porCod).State = EntityState.Detached;
            }

            if (extra.Id == 0)
            {
                _context.Attach(extra);
                _context.Entry(extra).State = EntityState.Added;
            }
            else
            {
                _context.Attach(extra);
                // Modified flags every property as changed, so the whole row is written from this
                // object, including properties the caller left unset.
                _context.Entry(extra).State = EntityState.Modified;
            }

            await _context.SaveChangesAsync();
            return extra;
        }

        public async Task<Extra?> BuscarPorIdAsync(int id)
        {
            // There is no company check, and global query filters are bypassed, so rows from any
            // company and soft-deleted rows are returned. The result is tracked.
            return await _context.Extras.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task<EmpresaContratante?> BuscarPorIdEmpresaAsync(int id)
        {
            // FindAsync returns an already tracked instance when there is one, and only otherwise
            // queries the database.
            return await _context.EmpresaContratantes.FindAsync(id);
        }

        public async Task<Extra?> ConsultaExtraAsync(Usuario usuario, int idExtra)
        {
            // The explicit filters return null for soft-deleted extras or for ids of another
            // company than the user's.
            return await _context.Extras
                .AsNoTracking()
                .Where(g => !g.Excluido && g.IdEmpresa == usuario.IdEmpresa && g.Id == idExtra)
                .Include(g => g.GrupoExtra)
                .Include(e => e.ExtraTamanhos)
                .FirstOrDefaultAsync();
        }

        public async Task<List<Extra>> BuscarTodosExtraAsync(Usuario usuario)
        {
            var extras = await _context.Extras.AsNoTracking()
                .Where(g => g.IdEmpresa == usuario.IdEmpresa && !g.Excluido)
                .ToListAsync();

            return extras;
        }

        /// <summary>
        /// Each optional filter is added only when supplied, and all of them are ANDed onto the
        /// company and not-deleted base.
        /// </summary>
        public async Task<List<Extra>> BuscarTodosExtraFiltradoAsync(Usuario usuario, string? consulta, bool? status, int? idGrupoExtra)
        {
            // Escape de wildcards do LIKE pra impedir que o user manipule a busca com `%` / `_`.
            // Backslash é o escape default do PostgreSQL, então usamos ele como caractere de escape aqui.
            var termo = consulta?.Trim() ?? "";
            if (termo != "")
            {
                // Backslash must be escaped first; otherwise the backslashes added for % and _
                // would be doubled again. Example: "50%_a" becomes "50\%\_a" and then the pattern
                // "%50\%\_a%".
                termo = termo
                    .Replace("\\", "\\\\")
                    .Replace("%",  "\\%")
                    .Replace("_",  "\\_");
                termo = $"%{termo}%";
            }

            IQueryable<Extra> query = _context.Extras.AsNoTracking()
                .Where(p => p.IdEmpresa == usuario.IdEmpresa && !p.Excluido);

            // termo stays empty when consulta is null or blank, so no text condition is added.
            // Otherwise the term may appear anywhere in Nome or CodigoTerceiro,
            // case-insensitively.
            if (!string.IsNullOrWhiteSpace(termo))
                query = query.Where(p =>
                    EF.Functions.ILike(p.Nome, termo, "\\") ||
                    EF.Functions.ILike(p.CodigoTerceiro, termo, "\\"));

            if (status.HasValue)
                query = query.Where(p => p.Status == status.Value);

            // Zero or negative group ids are treated as no group filter.
            if (idGrupoExtra.HasValue && idGrupoExtra.Value > 0)
                query = query.Where(p => p.IdGrupoExtra == idGrupoExtra.Value);

            var extras = await query
                .Include(e => e.ExtraTamanhos)
                .Include(g => g.GrupoExtra)
                .ToListAsync();

            return extras;
        }

        public async Task ExcluirExtraAsync(int idExtra)
        {
            // This is a soft delete that turns the row off and stamps the change time in UTC. An
            // unknown id returns without error. The query is tracked, so setting Modified writes
            // all columns.
            var grupo = await _context.Extras.IgnoreQueryFilters().FirstOrDefaultAsync(g => g.Id == idExtra);
            if (grupo == null)
                return;

            grupo.Excluido = true;
            grupo.Status = false;
            grupo.DataAlteracao = DateTime.UtcNow;

            _context.Attach(grupo);
            _context.Entry(grupo).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task<Extra?> BuscarPorIdComTamanhosAsync(Usuario usuario, int idExtra)
        {
            // Global filters are bypassed, so soft-deleted extras of the user's company are
            // returned too, tracked and with their sizes loaded.
            return await _context.Extras
                .IgnoreQueryFilters()
                .Include(e => e.ExtraTamanhos)
                .FirstOrDefaultAsync(e => e.Id == idExtra && e.IdEmpresa == usuario.IdEmpresa);
        }

        public async Task<Extra?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos)
        {
            if (string.IsNullOrWhiteSpace(codigoTerceiro))

                return null;
            var termo = codigoTerceiro.Trim();

            IQueryable<Extra> query = _context.Extras.AsQueryable();

            if (incluirExcluidos)
                query = query.IgnoreQueryFilters();

            // The match is case-insensitive against the trimmed stored code, using the trimmed
            // input as the ILIKE pattern. The first match is returned untracked.
            return await query.AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.IdEmpresa == idEmpresa &&
                    x.CodigoTerceiro != null &&
                    EF.Functions.ILike(x.CodigoTerceiro.Trim(), termo));
        }

        public async Task<Extra?> ObterPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos = true)
        {
            if (string.IsNullOrWhiteSpace(codigoTerceiro))
                return null;
            
            // Both sides are trimmed and upper-cased inside the query. Soft-deleted rows are
            // excluded only through the extra Excluido filter added when incluirExcluidos is
            // false.
            IQueryable<Extra> query = _context.Extras.AsNoTracking()
                .Where(x =>
                    x.IdEmpresa == idEmpresa &&
                    x.CodigoTerceiro != null &&
                    x.CodigoTerceiro.Trim().ToUpper() == codigoTerceiro.Trim().ToUpper());
                    
            if (!incluirExcluidos)
                query = query.Where(x => !x.Excluido);
            
            return await query.FirstOrDefaultAsync();
        }
        /// <summary>
        /// Verifica se já existe outro extra marcado como "padrão" (<see cref="Extra.UsoPadrao"/>)
        /// dentro do mesmo grupo. Se sim, devolve a tupla (Id, Nome) pra a UI mostrar quem é o atual.
        /// </summary>
        public async Task<(int Id, string Nome)?> BuscarUsoPadraoNoGrupoAsync(
            int idEmpresa, int idGrupoExtra, int idIgnorar = 0, CancellationToken ct = default)
        {
            IQueryable<Extra> q = _context.Extras.AsNoTracking()
                .Where(e => !e.Excluido
                         && e.IdEmpresa == idEmpresa
                         && e.IdGrupoExtra == idGrupoExtra
                         && e.UsoPadrao);
            // idIgnorar keeps the extra being edited from matching itself. Zero means nothing is
            // skipped.
            if (idIgnorar > 0)
                q = q.Where(e => e.Id != idIgnorar);

            var hit = await q.Select(e => new { e.Id, e.Nome }).FirstOrDefaultAsync(ct);
            // Only Id and Nome are read. The result is null when no default extra exists in the
            // group.
            return hit == null ? null : (hit.Id, hit.Nome);
        }

        /// <summary>
        /// Mapa IdExtra → (TipoLimite, QuantidadeLimite) em uma única query, considerando apenas extras
        /// ativos e não excluídos. Sem valor, o tipo vira 1 e o limite 0. IDs inexistentes não aparecem no mapa.
        /// </summary>
        public async Task<IReadOnlyDictionary<int, (int Tipo, int Limite)>> ObterMetadadosLimiteAsync(
            int idEmpresa, IEnumerable<int> idsExtras, CancellationToken ct = default)
        {
            // A null list becomes empty, and duplicate ids are removed before they go into the IN
            // list. Inactive or deleted extras are left out of the map.
            var ids = idsExtras?.Distinct().ToArray() ?? Array.Empty<int>();
            if (ids.Length == 0) return new Dictionary<int, (int, int)>();

            var rows = await _context.Extras.AsNoTracking()
                .Where(e => e.IdEmpresa == idEmpresa
                         && ids.Contains(e.Id)
                         && e.Status
                         && !e.Excluido)
                .Select(e => new
                {
                    e.Id,
                    Tipo = e.TipoLimite ?? 1,
                    Limite = e.QuantidadeLimite ?? 0,
                })
                .ToListAsync(ct);

            // Id is the key of Extra, so rows cannot repeat an id and ToDictionary gets no
            // duplicate keys.
            return rows.ToDictionary(r => r.Id, r => (r.Tipo, r.Limite));
        }

        /// <summary>
        /// Soma a quantidade vendida de cada extra nos pedidos da empresa. Período opcional via
        /// <paramref name="inicio"/>/<paramref name="fim"/> — quando null conta tudo desde o
        /// início da base. <paramref name="fim"/> é exclusivo.
        /// </summary>
        public async Task<IReadOnlyDictionary<int, int>> ContarVendasExtrasAsync(
            int idEmpresa,
            IEnumerable<int>? idsExtras,
            DateTime? inicio,
            DateTime? fim,
            CancellationToken ct = default)
        {
            var ids = idsExtras?.Distinct().ToArray() ?? Array.Empty<int>();
            if (ids.Length == 0) return new Dictionary<int, int>();

            // The company is checked through the order reached from each item, so only sales in
            // that company's orders are counted.
            IQueryable<PedidoItemExtra> q = _context.PedidoItemExtras.AsNoTracking()
                .Where(pie => ids.Contains(pie.IdExtra) && pie.PedidoItem.Pedido.IdEmpresa == idEmpresa);
            if (inicio.HasValue) q = q.Where(pie => pie.PedidoItem.Pedido.DataPedido >= inicio.Value);
            // The range is half-open. For example, inicio on the first day of a month and fim on
            // the first day of the next covers exactly that month.
            if (fim.HasValue)    q = q.Where(pie => pie.PedidoItem.Pedido.DataPedido <  fim.Value);

            var grouped = await q
                .GroupBy(p => p.IdExtra)
                .Select(g => new { IdExtra = g.Key, Qtd = g.Sum(x => x.Quantidade) })
                .ToListAsync(ct);

            // Extras with no sale in the range are absent from the map rather than mapped to 0.
            return grouped.ToDictionary(x => x.IdExtra, x => x.Qtd);
        }

        /// <summary>
        /// Passing null for both bounds counts sales over all orders of the company.
        /// </summary>
        public Task<IReadOnlyDictionary<int, int>> ContarVendasExtrasTotalAsync(
            int idEmpresa, IEnumerable<int>? idsExtras, CancellationToken ct = default)
            => ContarVendasExtrasAsync(idEmpresa, idsExtras, inicio: null, fim: null, ct);
    }
}
