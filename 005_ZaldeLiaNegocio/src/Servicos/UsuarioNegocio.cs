/*
 * Manages users by querying and saving through the EF Core context directly, and hands only login
 * checks to the repository. Every method except login validation takes the logged-in user and
 * scopes the work by it. Administrators act across all companies. Other users are held to their
 * own IdEmpresa, and their saves are limited to Garcom, Operador and Entregador types. Any
 * exception is caught and turned into an ok=false tuple with a message. Deletion is a soft delete
 * that sets Status to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Negocio.Interface;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Negocio.Servicos
{
    public class UsuarioNegocio : IUsuarioNegocio
    {
        /// <summary>
        /// Used only by ValidarLoginAsync; the other methods work on _ctx.
        /// </summary>
        private readonly IUsuarioRepositorio _usuarioRepositorio;
        private readonly ZaldeLiaDbContext _ctx;

        public UsuarioNegocio(ZaldeLiaDbContext ctx, IUsuarioRepositorio usuarioRepositorio)
        {
            _ctx = ctx;
            _usuarioRepositorio = usuarioRepositorio;
        }

        /// <summary>
        /// When the logged user is null or the query throws, this returns an empty list with
        /// ok=false, so callers never receive a null list.
        /// </summary>
        public async Task<(List<Usuario> data, bool ok, string msg)> BuscarTodosAsync(Usuario usuarioLogado)
        {
            try
            {
                if (usuarioLogado == null)
                    return (new List<Usuario>(), false, "Usuário logado inválido.");

                bool ehAdmin = usuarioLogado.Tipo == TipoUsuario.Administrador;

                // Entities read with AsNoTracking are not tracked, so editing a returned user and
                // later calling SaveChangesAsync on this context does not persist the edit.
                var q = _ctx.Usuarios
                            .AsNoTracking();

                if (!ehAdmin)
                    q = q.Where(u => u.IdEmpresa == usuarioLogado.IdEmpresa);

                var lista = await q.OrderBy(u => u.NomeUsuario).ToListAsync();

                return (lista, true, "OK");
            }
            catch (Exception ex)
            {
                return (new List<Usuario>(), false, $"Erro ao buscar usuários: {ex.Message}");
            }
        }

        public async Task<(Usuario? item, bool ok, string msg)> ObterUsuarioAsync(Usuario usuarioLogado, int id)
        {
            try
            {
                if (usuarioLogado == null)
                    return (null!, false, "Usuário logado inválido.");

                if (id <= 0)
                    return (null!, false, "Id inválido.");

                // The user is loaded before the company check so that a missing id and a forbidden
                // id give different messages.
                var u = await _ctx.Usuarios
                                  .AsNoTracking()
                                  .FirstOrDefaultAsync(x => x.Id == id);

                if (u == null)
                    return (null!, false, "Usuário não encontrado.");

                bool ehAdmin = usuarioLogado.Tipo == TipoUsuario.Administrador;

                // Empresa: só do mesmo IdEmpresa. Admin: pode qualquer.
                if (!ehAdmin && u.IdEmpresa != usuarioLogado.IdEmpresa)
                    return (null!, false, "Sem permissão para acessar este usuário.");

                return (u, true, "OK");
            }
            catch (Exception ex)
            {
                return (null!, false, $"Erro ao obter usuário: {ex.Message}");
            }
        }

        /// <summary>
        /// Creates when Id &lt;= 0 and otherwise updates the stored row. Company scoping, trimming,
        /// field validation and the duplicate-login check all run before either branch.
        /// </summary>
        public async Task<(bool ok, string msg)> SalvarOuAtualizarAsync(Usuario usuarioSalvar, Usuario usuarioLogado)
        {
            try
            {
                if (usuarioLogado == null)
                    return (false, "Usuário logado inválido.");

                if (usuarioSalvar == null)
                    return (false, "Dados do usuário inválidos.");

                bool ehAdmin = usuarioLogado.Tipo == TipoUsuario.Administrador;

                // Empresa: força IdEmpresa do logado (empresa não pode salvar em outra)
                if (!ehAdmin)
                    usuarioSalvar.IdEmpresa = usuarioLogado.IdEmpresa;

                // Admin: precisa informar empresa
                if (ehAdmin && usuarioSalvar.IdEmpresa <= 0)
                    return (false, "Selecione a empresa do usuário.");

                // Blindagem extra
                if (usuarioSalvar.IdEmpresa <= 0)
                    return (false, "Empresa do usuário é obrigatória.");

                // ===============================
                // Normalizações + validações
                // ===============================
                usuarioSalvar.NomeUsuario = (usuarioSalvar.NomeUsuario ?? "").Trim();
                // Trimming runs before the emptiness checks and the duplicate query, so "  ana "
                // is validated, compared and saved as "ana".
                usuarioSalvar.Login = (usuarioSalvar.Login ?? "").Trim();

                if (string.IsNullOrWhiteSpace(usuarioSalvar.NomeUsuario))
                    return (false, "Nome do usuário é obrigatório.");

                if (string.IsNullOrWhiteSpace(usuarioSalvar.Login))
                    return (false, "Login é obrigatório.");

                // Enum.IsDefined rejects numeric values that cast to TipoUsuario but match no
                // named member.
                if (!Enum.IsDefined(typeof(TipoUsuario), usuarioSalvar.Tipo))
                    return (false, "Tipo de usuário inválido.");

                if (!ehAdmin && usuarioSalvar.Tipo != TipoUsuario.Garcom && usuarioSalvar.Tipo != TipoUsuario.Operador && usuarioSalvar.Tipo != TipoUsuario.Entregador)
                    return (false, "Empresa pode criar apenas Garçom, Operador ou Entregador.");

                // Both sides are lowercased, so "Ana" and "ana" collide. Excluding the record's
                // own Id lets an update keep its current login without being reported as a
                // duplicate.
                var existeLogin = await _ctx.Usuarios.AsNoTracking()
                                .AnyAsync(u => u.Login.ToLower() == usuarioSalvar.Login.ToLower() && u.Id != usuarioSalvar.Id);

                if (existeLogin)
                    return (false, "Já existe um usuário com este login.");

                // ===============================
                // CREATE
                // ===============================
                if (usuarioSalvar.Id <= 0)
                {
                    // A password is required only on creation. On update, a blank password keeps
                    // the stored one.
                    if (string.IsNullOrWhiteSpace(usuarioSalvar.Senha))
                        return (false, "Senha é obrigatória.");

                    // New users are always saved as active, whatever Status was sent. Timestamps
                    // use local time.
                    usuarioSalvar.Status = true;

                    usuarioSalvar.DataCriacao = DateTime.Now;
                    usuarioSalvar.IdUsuarioCriacao = usuarioLogado.Id;

                    _ctx.Usuarios.Add(usuarioSalvar);
                    await _ctx.SaveChangesAsync();

                    return (true, "Usuário criado com sucesso!");
                }

                // ===============================
                // UPDATE
                // ===============================
                var usuarioDb = await _ctx.Usuarios.FirstOrDefaultAsync(u => u.Id == usuarioSalvar.Id);

                if (usuarioDb == null)
                    return (false, "Usuário não encontrado para atualização.");

                // Blindagem extra: empresa só mexe na própria empresa
                if (!ehAdmin && usuarioDb.IdEmpresa != usuarioLogado.IdEmpresa)
                    return (false, "Sem permissão para alterar este usuário.");

                // Empresa só altera Garçom/Operador/Entregador
                if (!ehAdmin && usuarioDb.Tipo != TipoUsuario.Garcom && usuarioDb.Tipo != TipoUsuario.Operador && usuarioDb.Tipo != TipoUsuario.Entregador)
                    return (false, "Sem permissão para alterar este usuário.");

                // Campos base
                usuarioDb.NomeUsuario = usuarioSalvar.NomeUsuario;
                usuarioDb.Login = usuarioSalvar.Login;
                // Status is copied from the input, so an update can reactivate a user that was
                // inactivated.
                usuarioDb.Status = usuarioSalvar.Status;

                // Tipo e Empresa: BLINDAGEM
                if (ehAdmin)
                {
                    usuarioDb.Tipo = usuarioSalvar.Tipo;
                }
                else
                {
                    // empresa não pode promover/alterar o tipo do Admin;
                    // só pode criar/alterar Garçom/Operador/Entregador.
                    if (usuarioSalvar.Tipo == TipoUsuario.Garcom || usuarioSalvar.Tipo == TipoUsuario.Operador || usuarioSalvar.Tipo == TipoUsuario.Entregador)
                        usuarioDb.Tipo = usuarioSalvar.Tipo;
                }

                // Empresa: só admin pode reatribuir IdEmpresa
                if (ehAdmin)
                    usuarioDb.IdEmpresa = usuarioSalvar.IdEmpresa;

                // Senha opcional
                if (!string.IsNullOrWhiteSpace(usuarioSalvar.Senha))
                    usuarioDb.Senha = usuarioSalvar.Senha;

                usuarioDb.DataAlteracao = DateTime.Now;
                usuarioDb.IdUsuarioAlteracao = usuarioLogado.Id;

                await _ctx.SaveChangesAsync();

                return (true, "Usuário atualizado com sucesso!");
            }
            catch (DbUpdateException dbEx)
            {
                return (false, $"Erro ao salvar usuário (DB): {dbEx.Message}");
            }
            catch (Exception ex)
            {
                return (false, $"Erro ao salvar usuário: {ex.Message}");
            }
        }

        // Na prática vira "inativar"
        public async Task<(bool ok, string msg)> ExcluirUsuarioAsync(Usuario usuarioLogado, int id)
        {
            // The row is kept with Status=false and audit fields set. Non-admins are limited here
            // by company only, not by user type. A user cannot inactivate their own account.
            try
            {
                if (usuarioLogado == null)
                    return (false, "Usuário logado inválido.");

                if (id <= 0)
                    return (false, "Id inválido.");

                if (usuarioLogado.Id == id)
                    return (false, "Você não pode inativar seu próprio usuário.");

                var usuarioDb = await _ctx.Usuarios.FirstOrDefaultAsync(u => u.Id == id);

                if (usuarioDb == null)
                    return (false, "Usuário não encontrado.");

                bool ehAdmin = usuarioLogado.Tipo == TipoUsuario.Administrador;

                if (!ehAdmin && usuarioDb.IdEmpresa != usuarioLogado.IdEmpresa)
                    return (false, "Sem permissão para inativar este usuário.");

                usuarioDb.Status = false;
                usuarioDb.DataAlteracao = DateTime.Now;
                usuarioDb.IdUsuarioAlteracao = usuarioLogado.Id;

                await _ctx.SaveChangesAsync();
                return (true, "Usuário inativado com sucesso!");
            }
            catch (Exception ex)
            {
                return (false, $"Erro ao inativar usuário: {ex.Message}");
            }
        }


        /// <summary>
        /// Passes login and password to the repository unchanged and returns its result without
        /// trimming or checks.
        /// </summary>
        public async Task<Usuario?> ValidarLoginAsync(string login, string senha)
        {
            return await _usuarioRepositorio.ObterPorLoginESenhaAsync(login, senha);
        }
    }
}
