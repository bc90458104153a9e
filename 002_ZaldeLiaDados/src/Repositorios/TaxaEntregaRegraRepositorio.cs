/*
 * Stores and queries delivery fee rules through the scoped EF Core context. It fetches rules by
 * id, saves one rule, lists a company's rules with optional filters, deletes them by company and
 * type, and inserts them in bulk. It also projects a company's active per-km bands into
 * TaxaEntregaKmRow. Each write method calls SaveChangesAsync itself.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class TaxaEntregaRegraRepositorio : ITaxaEntregaRegraRepositorio
    {
        private readonly ZaldeLiaDbContext _context;
        public TaxaEntregaRegraRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }
        public async Task<TaxaEntregaRegra?> BuscarPorIdAsync(int id)
        {
            // IgnoreQueryFilters bypasses any global filters on TaxaEntregaRegra, so a rule hidden
            // from ListarPorEmpresaAsync can still be found by id.
            return await _context.TaxaEntregaRegras
                .IgnoreQueryFilters()
                .FirstOrDefaultAsync(r => r.Id == id);
        }
        public async Task<TaxaEntregaRegra> SalvarAsync(TaxaEntregaRegra regra)
        {
            // An Id of 0 marks a new rule to insert. Any other Id goes through Update, which
            // attaches the given instance and writes all of its properties.
            if (regra.Id == 0)
            {
                _context.TaxaEntregaRegras.Add(regra);
            }
            else
            {
                _context.TaxaEntregaRegras.Update(regra);
            }

            await _context.SaveChangesAsync();
            return regra;
        }
        public async Task<List<TaxaEntregaRegra>> ListarPorEmpresaAsync(int idEmpresa, bool? apenasAtivas = null, ZaldeLia.Entidades.Empresa.TipoRegraEntrega? tipo = null)
        {
            var query = _context.TaxaEntregaRegras
                .AsNoTracking()
                .Where(r => r.IdEmpresa == idEmpresa);

            // Both null and false mean no filter, so only true narrows the list to active rules.
            if (apenasAtivas == true)
                query = query.Where(r => r.Ativo);

            if (tipo != null)
                query = query.Where(r => r.Tipo == tipo);

            // Example: rules (PorKm, 3–5), (PorKm, 0–3) and a lower Tipo value come back with the
            // lower Tipo first, then 0–3, then 3–5.
            return await query
                .OrderBy(r => r.Tipo)
                .ThenBy(r => r.DistanciaMinKm)
                .ThenBy(r => r.DistanciaMaxKm)
                .ToListAsync();
        }
        /// <summary>
        /// The rows are loaded as tracked entities so RemoveRange can delete them, and when none
        /// match the method returns without saving.
        /// </summary>
        public async Task RemoverPorEmpresaETipoAsync(int idEmpresa, ZaldeLia.Entidades.Empresa.TipoRegraEntrega tipo)
        {
            var registros = await _context.TaxaEntregaRegras
                .Where(r => r.IdEmpresa == idEmpresa && r.Tipo == tipo)
                .ToListAsync();

            if (registros.Count == 0) return;

            _context.TaxaEntregaRegras.RemoveRange(registros);
            await _context.SaveChangesAsync();
        }
        public async Task SalvarOuAtualizarEmLoteAsync(IEnumerable<TaxaEntregaRegra> regras)
        {
            // A null sequence is treated as empty, and an empty list returns before touching the
            // database.
            var lista = regras?.ToList() ?? new List<TaxaEntregaRegra>();
            if (lista.Count == 0) return;

            // AddRangeAsync marks every rule as Added, so each one is inserted as a new row. To
            // replace rules, a caller removes the old ones first, for example with
            // RemoverPorEmpresaETipoAsync.
            await _context.TaxaEntregaRegras.AddRangeAsync(lista);
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Returns only active PorKm rules that have both bounds, ordered by lower bound, and maps
        /// ValorTaxaFixa to Valor.
        /// </summary>
        public async Task<List<TaxaEntregaKmRow>> ListarFaixasKmAsync(int idEmpresa)
        {
            return await _context
                .Set<TaxaEntregaRegra>()
                .AsNoTracking()
                .Where(t => t.IdEmpresa == idEmpresa
                            && t.Ativo
                            && t.Tipo == TipoRegraEntrega.PorKm
                            && t.DistanciaMinKm != null
                            && t.DistanciaMaxKm != null)
                .OrderBy(t => t.DistanciaMinKm)
                .Select(t => new TaxaEntregaKmRow
                {
                    KmDe = t.DistanciaMinKm,
                    KmAte = t.DistanciaMaxKm,
                    Valor = t.ValorTaxaFixa,
                    MinimoGratis = t.ValorMinimoEntregaGratis,
                    Ativo = t.Ativo
                })
                .ToListAsync();
        }
    }
}
