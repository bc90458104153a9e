/*
 * Reads and writes GrupoImagem rows through the EF Core context. The lookups order a group's
 * pictures by Ordem. Saving inserts or updates depending on whether Id is zero. Deleting removes a
 * single row, or a whole group after passing each row's stored file path to FileHelper.
 */
using ZaldeLia.Core.Helpers;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios
{
    public class GrupoImagemRepositorio : IGrupoImagemRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public GrupoImagemRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        public async Task<List<GrupoImagem>> ListarPorGrupoAsync(int idGrupo)
        {
            return await _context.GrupoImagems
                .Where(i => i.IdGrupo == idGrupo)
                .OrderBy(i => i.Ordem)
                .ToListAsync();
        }

        /// <summary>
        /// The picture with the lowest Ordem counts as the group's principal one; null when the
        /// group has none.
        /// </summary>
        public async Task<GrupoImagem> BuscarPrincipalPorGrupoAsync(int idGrupo)
        {
            return await _context.GrupoImagems
                .Where(i => i.IdGrupo == idGrupo)
                .OrderBy(i => i.Ordem)
                .FirstOrDefaultAsync();
        }

        public async Task<GrupoImagem> BuscarPorIdAsync(int id)
        {
            return await _context.GrupoImagems
                .Where(i => i.Id == id)
                .OrderBy(i => i.Ordem)
                .FirstOrDefaultAsync();
        }

        public async Task<GrupoImagem> SalvarAsync(GrupoImagem imagem)
        {
            // An Id of 0 marks a row not yet stored. When the key is database-generated, EF writes
            // the new Id back into imagem on save, so the returned object carries it.
            if (imagem.Id == 0)
            {
                _context.GrupoImagems.Add(imagem);
            }
            else
            {
                _context.GrupoImagems.Update(imagem);
            }

            await _context.SaveChangesAsync();
            return imagem;
        }

        public async Task ExcluirAsync(int id)
        {
            // FindAsync looks at already tracked entities before querying; an unknown id does
            // nothing and raises no error.
            var imagem = await _context.GrupoImagems.FindAsync(id);
            if (imagem != null)
            {
                _context.GrupoImagems.Remove(imagem);
                await _context.SaveChangesAsync();
            }
        }

        public async Task ExcluirGrupoImagemAsync(int idGrupo, string webRootPath)
        {
            // Every picture of the group is handled in one call.
            var imagens = await _context.GrupoImagems
                .Where(i => i.IdGrupo == idGrupo)
                .ToListAsync();

            if (imagens.Count > 0)
            {
                // The file calls run before the rows are removed, so if saving fails afterwards the
                // rows stay while the files may already be gone.
                foreach (var imagem in imagens)
                {
                    await FileHelper.SaveFileAsync(null!, webRootPath, "Grupos", null, imagem.CaminhoArquivo);

                    _context.GrupoImagems.Remove(imagem);
                }
                // One save for all removals, so the group's rows are committed together or not at
                // all.
                await _context.SaveChangesAsync();
            }
        }
    }
}
