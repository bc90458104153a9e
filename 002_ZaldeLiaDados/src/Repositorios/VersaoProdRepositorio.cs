/*
 * Manages VersaoProd records: search listing, lookup by id, the latest active record for a name
 * and channel, lookup by the name, channel and version triple, saving with UTC timestamps, and
 * deletion. Reads use AsNoTracking, so returned entities are detached, and saving an existing
 * record attaches it through Update.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Infra;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios
{
    public class VersaoProdRepositorio : IVersaoProdRepositorio
    {
        private readonly ZaldeLiaDbContext _db;

        public VersaoProdRepositorio(ZaldeLiaDbContext db)
        {
            _db = db;
        }

        public async Task<List<VersaoProd>> ListarAsync(string? pesquisar, string? canal, int take = 500, CancellationToken ct = default)
        {
            var q = _db.Versoes.AsNoTracking().AsQueryable();

            // The trimmed search text matches as a substring of Nome, Versao or Observacao, and a
            // null Observacao is compared as an empty string.
            if (!string.IsNullOrWhiteSpace(pesquisar))
            {
                var s = pesquisar.Trim();
                q = q.Where(x =>
                    x.Nome.Contains(s) ||
                    x.Versao.Contains(s) ||
                    (x.Observacao ?? "").Contains(s));
            }

            // The channel filter is an exact match and is skipped when blank.
            if (!string.IsNullOrWhiteSpace(canal))
                q = q.Where(x => x.Canal == canal);

            // Newest records come first, and the result is capped at take, which defaults to 500.
            return await q
                .OrderByDescending(x => x.DataCriacao)
                .Take(take)
                .ToListAsync(ct);
        }

        public Task<VersaoProd?> ObterPorIdAsync(int id, CancellationToken ct = default)
            => _db.Versoes.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id, ct);

        /// <summary>
        /// Among active records for the name and channel, the one with the latest DataCriacao is
        /// returned, or null if there is none.
        /// </summary>
        public Task<VersaoProd?> ObterUltimaAtivaAsync(string nome, string canal, CancellationToken ct = default)
            => _db.Versoes.AsNoTracking()
                .Where(x => x.Ativo && x.Nome == nome && x.Canal == canal)
                .OrderByDescending(x => x.DataCriacao)
                .FirstOrDefaultAsync(ct);

        /// <summary>
        /// Returns the first record matching all three of name, channel and version.
        /// </summary>
        public Task<VersaoProd?> ObterPorChaveUnicaAsync(string nome, string canal, string versao, CancellationToken ct = default)
            => _db.Versoes.AsNoTracking()
                .FirstOrDefaultAsync(x => x.Nome == nome && x.Canal == canal && x.Versao == versao, ct);

        public async Task<VersaoProd> SalvarAsync(VersaoProd e, CancellationToken ct = default)
        {
            // New records receive DataCriacao here. Updates set only DataAlteracao, and because
            // Update writes every property, the DataCriacao carried by e is written back as it is.
            if (e.Id == 0)
            {
                e.DataCriacao = DateTime.UtcNow;
                _db.Versoes.Add(e);
            }
            else
            {
                e.DataAlteracao = DateTime.UtcNow;
                _db.Versoes.Update(e);
            }

            await _db.SaveChangesAsync(ct);
            return e;
        }

        public async Task ExcluirAsync(int id, CancellationToken ct = default)
        {
            // This query tracks the row so Remove can delete it, and a missing id returns without
            // saving.
            var row = await _db.Versoes.FirstOrDefaultAsync(x => x.Id == id, ct);
            if (row == null) return;
            _db.Versoes.Remove(row);
            await _db.SaveChangesAsync(ct);
        }
    }
}
