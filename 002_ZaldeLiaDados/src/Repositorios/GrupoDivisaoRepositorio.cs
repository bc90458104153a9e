/*
 * Manages the links between a group and its divisions through the EF Core context. Adicionar and
 * Atualizar only stage changes in the context. Nothing reaches the database until
 * SaveChangesAsync, so several link changes can be committed together.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using Microsoft.EntityFrameworkCore;
using ZaldeLia.Entidades.Produto;

namespace ZaldeLia.Dados.Repositorios;

public class GrupoDivisaoRepositorio : IGrupoDivisaoRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public GrupoDivisaoRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    public Task<List<GrupoDivisao>> ObterPorGrupoAsync(int idGrupo)
    {
        // Include loads each link's Divisao, and the links stay tracked, so changes followed by
        // SaveChangesAsync are persisted.
        return _context.GrupoDivisaos
            .Include(gd => gd.Divisao)
            .Where(gd => gd.IdGrupo == idGrupo)
            .ToListAsync();
    }

    public void Adicionar(GrupoDivisao vinculo)
    {
        _context.GrupoDivisaos.Add(vinculo);
    }

    public void Atualizar(GrupoDivisao vinculo)
    {
        _context.GrupoDivisaos.Update(vinculo);
    }

    public Task SaveChangesAsync()
    {
        return _context.SaveChangesAsync();
    }
}
