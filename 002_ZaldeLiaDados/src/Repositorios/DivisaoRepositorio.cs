/*
 * Reads division data and deletes group links through an injected ZaldeLiaDbContext. Most methods
 * are single LINQ queries run asynchronously. ObterDivisoesPorTipoUsoAsync eagerly loads each
 * division's group links, usage type and sizes. ExcluirGrupoDivisoesAsync is the one method here
 * that writes: it removes every link of a group and saves at once.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Produto;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldeLia.Dados.Repositorios
{
    public class DivisaoRepositorio : IDivisaoRepositorio
    {
        private readonly ZaldeLiaDbContext _context;

        public DivisaoRepositorio(ZaldeLiaDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Projects each usage type to a SelectListItem, with Nome as the text and Id as the value
        /// string, so the query returns ready-made dropdown items.
        /// </summary>
        public async Task<List<SelectListItem>> ObterTiposUsoAsync()
        {
            return await _context.TipoUsos
                .Select(t => new SelectListItem(t.Nome, t.Id.ToString()))
                .ToListAsync();
        }

        public async Task<List<Divisao>> BuscarTodosAsync(int idEmpresa)
        {
            return await _context.Divisoes
                .Where(t => t.IdEmpresa == idEmpresa)
                .ToListAsync();
        }

        public async Task<List<Divisao>> ObterDivisoesPorTipoUsoAsync(int idTipoUso)
        {
            return await _context.Divisoes
                .Include(d => d.GrupoDivisoes)   // Inclui a tabela de relacionamento GrupoDivisao
                .Include(d => d.TipoUso)
                .Include(d => d.TamanhoDivisoes)
                .Where(d => d.IdTipoUso == idTipoUso)
                .ToListAsync();
        }

        /// <summary>
        /// Returns only links flagged Ativo, each with its Divisao loaded; inactive links of the
        /// same group are skipped.
        /// </summary>
        public async Task<List<GrupoDivisao>> ObterVinculosAtivosDoGrupoAsync(int idGrupo)
        {
            return await _context.GrupoDivisaos
                .Include(gd => gd.Divisao)
                .Where(gd => gd.IdGrupo == idGrupo
                          && gd.Ativo == true)
                .ToListAsync();
        }

        public async Task<bool> ExistsPorTipoUsoAsync(int idDivisao, int idTipoUso)
        {
            return await _context.Divisoes.AnyAsync(d => d.Id == idDivisao && d.IdTipoUso == idTipoUso);
        }

        public async Task ExcluirGrupoDivisoesAsync(int idGrupo)
        {
            var _grupoDivisoes = await _context.GrupoDivisaos
                .Where(d => d.IdGrupo == idGrupo)
                .ToListAsync();
            
            // SaveChangesAsync runs even when no links were found, so it also commits any other
            // changes already pending on the shared context.
            if (_grupoDivisoes.Any())
            {
                _context.GrupoDivisaos.RemoveRange(_grupoDivisoes);
            }

            await _context.SaveChangesAsync();
        }
    }
}
