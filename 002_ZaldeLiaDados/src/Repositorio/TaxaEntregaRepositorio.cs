/*
 * Reads the active TaxaEntregaRegra rows of one company through the injected ZaldeLiaDbContext.
 */
using ZaldeLia.Core;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interface;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;


namespace ZaldeLia.Dados.Repositorio;

public class TaxaEntregaRepositorio : ITaxaEntregaRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public TaxaEntregaRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    public async Task<List<TaxaEntregaRegra>> ListarAtivasPorEmpresaAsync(int idEmpresa)
    {
        // Returns an empty list when nothing matches.
        return await _context.TaxaEntregaRegras
            .Where(r => r.IdEmpresa == idEmpresa && r.Ativo)
            .AsNoTracking()
            .ToListAsync();
    }
}
