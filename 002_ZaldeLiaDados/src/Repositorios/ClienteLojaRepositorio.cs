/*
 * Repository for ClienteLoja on top of ZaldeLiaDbContext. Both reads also filter by IdEmpresa, so
 * an id alone never reaches another company's customer. Each write calls SaveChangesAsync at once,
 * which also saves any other pending changes on the same context.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Cliente;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios;

public class ClienteLojaRepositorio : IClienteLojaRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public ClienteLojaRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Matches the literal "Google" against the provider column. It returns null when no account
    /// exists for that provider user in this company.
    /// </summary>
    public async Task<ClienteLoja?> BuscarPorGoogleAsync(int idEmpresa, string provedorUsuarioId)
    {
        return await _context.Set<ClienteLoja>()
            .FirstOrDefaultAsync(x => 
                x.IdEmpresa == idEmpresa && 
                x.ProvedorLogin == "Google" && 
                x.ProvedorUsuarioId == provedorUsuarioId);
    }

    /// <summary>
    /// Returns null both when the id does not exist and when it belongs to another company; the
    /// caller cannot tell which.
    /// </summary>
    public async Task<ClienteLoja?> BuscarPorIdAsync(int idClienteLoja, int idEmpresa)
    {
        return await _context.Set<ClienteLoja>()
            .FirstOrDefaultAsync(x => 
                x.Id == idClienteLoja && 
                x.IdEmpresa == idEmpresa);
    }

    public async Task<ClienteLoja> AdicionarAsync(ClienteLoja cliente)
    {
        _context.Set<ClienteLoja>().Add(cliente);
        // After saving, store-generated values such as the column defaults are read back into the
        // same instance, which is returned.
        await _context.SaveChangesAsync();
        return cliente;
    }

    public async Task AtualizarAsync(ClienteLoja cliente)
    {
        // Update marks every property as modified, so all columns are written. If another instance
        // with the same key is already tracked by this context, it throws.
        _context.Set<ClienteLoja>().Update(cliente);
        await _context.SaveChangesAsync();
    }
}
