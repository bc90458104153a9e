/*
 * Reads, saves and deletes product images through the Entity Framework Core context, ordering each
 * product's images by Ordem. The listing and the principal lookup share one filter and order, so
 * the principal image is the one with the lowest Ordem. Each write is committed at once with
 * SaveChangesAsync.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios;

public class ProdutoImagemRepositorio : IProdutoImagemRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public ProdutoImagemRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    public async Task<List<ProdutoImagem>> ListarPorProdutoAsync(int idProduto)
    {
        return await _context.ProdutoImagems
            .Where(i => i.IdProduto == idProduto)
            .OrderBy(i => i.Ordem)
            .ToListAsync();
    }

    /// <summary>
    /// Returns null when the product has no images.
    /// </summary>
    public async Task<ProdutoImagem?> BuscarPrincipalPorProdutoAsync(int idProduto)
    {
        return await _context.ProdutoImagems
            .Where(i => i.IdProduto == idProduto)
            .OrderBy(i => i.Ordem)
            .FirstOrDefaultAsync();
    }

    public async Task<ProdutoImagem?> BuscarPorIdAsync(int id)
    {
        return await _context.ProdutoImagems
            .Where(i => i.Id == id)
            .OrderBy(i => i.Ordem)
            .FirstOrDefaultAsync();
    }

    public async Task<ProdutoImagem> SalvarAsync(ProdutoImagem imagem)
    {
        // An Id of 0 marks an image not yet stored, so it is inserted; any other Id updates the
        // existing row.
        if (imagem.Id == 0)
        {
            _context.ProdutoImagems.Add(imagem);
        }
        else
        {
            _context.ProdutoImagems.Update(imagem);
        }
        await _context.SaveChangesAsync();
        return imagem;
    }

    public async Task ExcluirAsync(int id)
    {
        var imagem = await _context.ProdutoImagems.FindAsync(id);
        // An unknown id is ignored without error and nothing is saved.
        if (imagem != null)
        {
            _context.ProdutoImagems.Remove(imagem);
            await _context.SaveChangesAsync();
        }
    }
}
