/*
 * Persists and queries Mesa records through one shared EF Core context, and most reads are scoped
 * to a company. Saving chooses insert or update from the Id. Deactivation and deletion both only
 * clear Ativo, so neither removes the row. Listings use no-tracking queries, but BuscarPorIdAsync
 * and BuscarAtivasPorEmpresaAsync return tracked entities that a later save on this context will
 * include.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios
{
    public class MesaRepositorio : IMesaRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public MesaRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        public async Task<Mesa> SalvarMesaAsync(Mesa mesa)
        {
            // A different instance already tracked with the same key, such as one loaded by
            // BuscarPorIdAsync, would make Attach throw, so it is detached first. An Id of zero or
            // below skips this step.
            if (mesa.Id > 0)
            {
                var local = _context.Mesas.Local.FirstOrDefault(m => m.Id == mesa.Id);
                if (local != null && local != mesa)
                {
                    _context.Entry(local).State = EntityState.Detached;
                }
            }

            // An Id of 0 means a new row, which is inserted. Any other Id becomes an update of
            // every column.
            if (mesa.Id == 0)
            {
                _context.Attach(mesa);
                _context.Entry(mesa).State = EntityState.Added;
            }
            else
            {
                _context.Attach(mesa);
                _context.Entry(mesa).State = EntityState.Modified;
            }

            await _context.SaveChangesAsync();
            return mesa;
        }

        public async Task<Mesa?> BuscarPorIdAsync(int id)
        {
            return await _context.Mesas
                .Include(m => m.Empresa)
                .FirstOrDefaultAsync(m => m.Id == id);
        }

        /// <summary>
        /// Because the filter uses the user's IdEmpresa, an Id that belongs to another company
        /// returns null, just like a missing Id.
        /// </summary>
        public async Task<Mesa?> ConsultarMesaAsync(Usuario usuario, int idMesa)
        {
            return await _context.Mesas
                .AsNoTracking()
                .Where(m => m.IdEmpresa == usuario.IdEmpresa && m.Id == idMesa)
                .Include(m => m.Empresa)
                .FirstOrDefaultAsync();
        }

        public async Task<List<Mesa>> BuscarTodasPorEmpresaAsync(Usuario usuario)
        {
            return await _context.Mesas
                .AsNoTracking()
                .Where(m => m.IdEmpresa == usuario.IdEmpresa)
                .OrderBy(m => m.Numero)
                .ToListAsync();
        }

        /// <summary>
        /// When editing, pass the table's own Id as idIgnorar so it doesn't clash with itself. For
        /// example, editing Id 5 with Numero 3 counts only other rows numbered 3. Passing 0 checks
        /// every row.
        /// </summary>
        public async Task<bool> ExisteNumeroMesaAsync(int idEmpresa, int numero, int idIgnorar = 0)
        {
            var query = _context.Mesas
                .AsNoTracking()
                .Where(m => m.IdEmpresa == idEmpresa && m.Numero == numero);

            if (idIgnorar > 0)
            {
                query = query.Where(m => m.Id != idIgnorar);
            }

            return await query.AnyAsync();
        }

        public async Task DesativarMesaAsync(int idMesa)
        {
            // A missing Id returns silently. Marking the entity Modified writes every column, not
            // only Ativo.
            var mesa = await _context.Mesas.FirstOrDefaultAsync(m => m.Id == idMesa);
            if (mesa == null) return;

            mesa.Ativo = false;
            _context.Attach(mesa);
            _context.Entry(mesa).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ExcluirMesaAsync(int idMesa)
        {
            // Behaves the same as DesativarMesaAsync.
            var mesa = await _context.Mesas.FirstOrDefaultAsync(m => m.Id == idMesa);
            if (mesa == null) return;

            // Soft delete - marca como inativa ao invés de remover do banco
            mesa.Ativo = false;
            _context.Attach(mesa);
            _context.Entry(mesa).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Unlike BuscarTodasPorEmpresaAsync, this skips inactive tables and returns tracked
        /// entities.
        /// </summary>
        public async Task<List<Mesa>> BuscarAtivasPorEmpresaAsync(int idEmpresa)
        {
            return await _context.Mesas
                .Where(m => m.IdEmpresa == idEmpresa && m.Ativo)
                .OrderBy(m => m.Numero)
                .ToListAsync();
        }
    }
}
