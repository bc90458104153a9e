/*
 * Reads and writes Usuario records through the scoped context, and each write saves immediately.
 * One lookup finds an active user by login and password and loads the contracting company with it.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class UsuarioRepositorio : IUsuarioRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public UsuarioRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// ToListAsync returns an empty list, not null, when there are no users.
        /// </summary>
        public async Task<List<Usuario>?> ObterTodosAsync()
        {
            return await _context.Usuarios.ToListAsync();
        }

        public async Task<Usuario?> ObterPorIdAsync(int id)
        {
            // FindAsync checks the context's tracked entities before querying the database.
            return await _context.Usuarios.FindAsync(id);
        }

        public async Task<Usuario> AdicionarAsync(Usuario usuario)
        {
            _context.Usuarios.Add(usuario);
            await _context.SaveChangesAsync();
            return usuario;
        }

        public async Task<Usuario> AtualizarAsync(Usuario usuario)
        {
            _context.Usuarios.Update(usuario);
            await _context.SaveChangesAsync();
            return usuario;
        }

        public async Task<bool> RemoverAsync(int id)
        {
            // Returns false when no user has that id, and true after the delete is saved.
            var usuario = await _context.Usuarios.FindAsync(id);
            if (usuario == null) return false;

            _context.Usuarios.Remove(usuario);
            await _context.SaveChangesAsync();
            return true;
        }
        
        /// <summary>
        /// The login matches case-insensitively because both sides are lowercased, while the
        /// password must match exactly and Status must be true. EmpresaContratante is loaded in the
        /// same query.
        /// </summary>
        public async Task<Usuario?> ObterPorLoginESenhaAsync(string login, string senha)
        {
            return await _context.Usuarios
                .Include(e => e.EmpresaContratante)
                .FirstOrDefaultAsync(u => u.Status && u.Login.ToLower() == login.ToLower() && u.Senha == senha);
        }
    }
}
