/*
 * Repository for GrupoExtra records, built on the injected ZaldeLiaDbContext, with every query and
 * write going straight through that shared context. Most reads are scoped to one company by
 * IdEmpresa, and deleted rows are hidden by an explicit !Excluido check. Some methods call
 * IgnoreQueryFilters so they also see rows the context's global filters would hide. Deletion is
 * soft: Excluido is set and Status cleared instead of removing rows. Text searches use
 * EF.Functions.ILike with a backslash escape, so user input is matched literally and
 * case-insensitively.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios;

public class GrupoExtraRepositorio : IGrupoExtraRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public GrupoExtraRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    public async Task<GrupoExtra> SalvarGrupoExtraAsync(GrupoExtra grupoExtra)
    {
        // Id 0 marks a new entity to insert. Any other Id is sent to Update, which marks every
        // property as modified, so the caller must pass a fully populated entity.
        if (grupoExtra.Id == 0)
        {
            _context.GrupoExtras.Add(grupoExtra);
        }
        else
        {
            _context.GrupoExtras.Update(grupoExtra);
        }
        await _context.SaveChangesAsync();
        return grupoExtra;
    }

    /// <summary>
    /// IgnoreQueryFilters lets this lookup find rows hidden by global filters, deleted ones
    /// included. There is no company check, and it returns null when the id does not exist.
    /// </summary>
    public async Task<GrupoExtra> BuscarPorIdAsync(int id)
        => await _context.GrupoExtras
            .IgnoreQueryFilters()
            .FirstOrDefaultAsync(x => x.Id == id);

    public async Task<EmpresaContratante> BuscarPorIdEmpresaAsync(int id)
        => await _context.EmpresaContratantes.FindAsync(id);

    public async Task<GrupoExtra> ConsultaGrupoExtraAsync(Usuario usuario, int idGrupoExtra)
    {
        // Both the company and !Excluido are checked, so another company's id or a deleted group
        // gives null. Sizes, group links with their Grupo, and products are loaded in the same
        // query.
        var grupoextra = await _context.GrupoExtras
            .Include(g => g.GrupoExtraTamanhos)
            .Include(g => g.GrupoExtraGrupos)
                .ThenInclude(rel => rel.Grupo)
            .Include(g => g.GrupoExtraProdutos)
            .Where(g => !g.Excluido)
            .FirstOrDefaultAsync(g => g.Id == idGrupoExtra && g.IdEmpresa == usuario.IdEmpresa);

        return grupoextra;
    }

    public async Task<List<GrupoExtra>> BuscarTodosGrupoExtraAsync(Usuario usuario)
    {
        return await _context.GrupoExtras
            .AsNoTracking()
            .Where(g => g.IdEmpresa == usuario.IdEmpresa && !g.Excluido)
            .ToListAsync();
    }

    public async Task<List<GrupoExtra>> BuscarTodosComGruposAsync(int idEmpresa)
    {
       // The filtered Include loads only active GrupoExtraGrupos rows. Inactive links are left out
       // of the collection, but their parent groups are still returned.
       return await _context.GrupoExtras
            .Where(x => x.IdEmpresa == idEmpresa && !x.Excluido)
            .Include(g => g.GrupoExtraGrupos.Where(r => r.Ativo))
                .ThenInclude(r => r.Grupo)
            .AsNoTracking()
            .OrderBy(g => g.NomeGrupoExtra)
            .ToListAsync();
    }

    public async Task<List<GrupoExtra>> BuscarTodosGrupoExtraFiltradoAsync(
        Usuario usuario,
        string? consulta,
        bool? status,
        int? idGrupo)
    {
        // A null or blank consulta becomes "", which turns off the text filter below.
        var termo = consulta?.Trim() ?? "";

        if (termo != "")
        {
            // The backslash is escaped first so the escapes added for % and _ are not doubled. For
            // example, "50%_a" becomes "50\%\_a", and then "%50\%\_a%" for a contains-match.
            termo = termo.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
            termo = $"%{termo}%";
        }

        var query = _context.GrupoExtras
            .AsNoTracking()
            .Where(p => p.IdEmpresa == usuario.IdEmpresa && !p.Excluido);

        // ✅ Busca por grupo extra OU código do terceiro (ERP)
        if (!string.IsNullOrWhiteSpace(termo))
        {
            // A row matches if the term appears, case-insensitively, in either the name or the
            // third-party code. The last argument tells ILike that "\" is the escape character.
            query = query.Where(p =>
                EF.Functions.ILike(p.NomeGrupoExtra, termo, "\\") ||
                EF.Functions.ILike(p.CodigoTerceiro, termo, "\\")
            );
        }

        if (status.HasValue)
        {
            query = query.Where(p => p.Status == status.Value);
        }

        // An idGrupo of zero or below is treated the same as no group filter. Only active links
        // count as a match.
        if (idGrupo.HasValue && idGrupo.Value > 0)
        {
            var gid = idGrupo.Value;
            query = query.Where(p =>
                p.GrupoExtraGrupos.Any(rel => rel.IdGrupo == gid && rel.Ativo)
            );
        }

        // These Includes load every size and group link, inactive ones too, even though the Where
        // above looked only at active links.
        return await query
    .Include(g => g.GrupoExtraTamanhos)
    .Include(g => g.GrupoExtraGrupos)
        .ThenInclude(rel => rel.Grupo)
    .ToListAsync();
    }

    public async Task ExcluirGrupoExtraAsync(int idGrupoExtra)
    {
        var extra = await _context.GrupoExtras
            .IgnoreQueryFilters()
            .FirstOrDefaultAsync(g => g.Id == idGrupoExtra);

        // A missing id is ignored silently. This method changes only the group itself, not its
        // extras or links; ExcluirGrupoExtraComExtrasAsync handles those too.
        if (extra == null) return;

        // Soft delete no grupo de extras
        extra.Excluido = true;
        extra.Status = false;
        extra.DataAlteracao = DateTime.UtcNow;

        _context.GrupoExtras.Update(extra);

        await _context.SaveChangesAsync();
    }

    public async Task<GrupoExtra?> BuscarPorIdComTamanhosEGruposAsync(Usuario usuario, int idGrupoExtra)
    {
        // Unlike ConsultaGrupoExtraAsync, deleted groups are returned here. Only the company check
        // restricts the result.
        return await _context.GrupoExtras
            .IgnoreQueryFilters()
            .Include(g => g.GrupoExtraTamanhos)
            .Include(g => g.GrupoExtraGrupos)
                .ThenInclude(rel => rel.Grupo)
            .Include(g => g.GrupoExtraProdutos)
            .FirstOrDefaultAsync(g => g.Id == idGrupoExtra && g.IdEmpresa == usuario.IdEmpresa);
    }

    public async Task<GrupoExtra?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos)
    {
        IQueryable<GrupoExtra> query = _context.GrupoExtras.AsQueryable();
        if (incluirExcluidos)
        {
            query = query.IgnoreQueryFilters();
        }

        var termo = codigoTerceiro?.Trim() ?? string.Empty;
        // No % is added, so after escaping the ILike compares the whole code case-insensitively.
        // For example, "ab_1" matches "AB_1" but not "ABx1", and an empty input matches only an
        // empty code.
        termo = termo.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");

        return await query.FirstOrDefaultAsync(x =>
            x.IdEmpresa == idEmpresa &&
            EF.Functions.ILike(x.CodigoTerceiro, termo, "\\"));
    }

    public async Task<GrupoExtra?> ObterPorCodigoTerceiroAsync(int idEmpresa, string codigoTerceiro, bool incluirExcluidos = true)
    {
        if (string.IsNullOrWhiteSpace(codigoTerceiro))
            return null;

        // Both sides are trimmed and upper-cased inside the query, so " ab1 " matches "AB1".
        // Global query filters are still applied here; incluirExcluidos only adds an explicit
        // !Excluido condition.
        var q = _context.GrupoExtras
            .AsNoTracking()
            .Where(x => x.IdEmpresa == idEmpresa
                && x.CodigoTerceiro != null
                && x.CodigoTerceiro.Trim().ToUpper() == codigoTerceiro.Trim().ToUpper());

        if (!incluirExcluidos)
            q = q.Where(x => !x.Excluido);

        return await q.FirstOrDefaultAsync();
    }

    // Excluir grupo de extras + todos os Extras vinculados (mesma transaction)
    public async Task ExcluirGrupoExtraComExtrasAsync(int idGrupoExtra, int idUsuario)
    {
        // One timestamp is taken once and reused, so the group, its extras and its links all get
        // the same DataAlteracao.
        var agora = DateTime.UtcNow;

        // The transaction holds the group, extra and link changes together. If SaveChangesAsync
        // throws, tx is disposed without a commit, so nothing is kept.
        await using var tx = await _context.Database.BeginTransactionAsync();

        // 1) Busca o grupo (ignore filters) e suas relações necessárias
        var grupo = await _context.GrupoExtras
            .IgnoreQueryFilters()
            .Include(g => g.GrupoExtraTamanhos)
            .Include(g => g.GrupoExtraGrupos)
            .FirstOrDefaultAsync(g => g.Id == idGrupoExtra);

        if (grupo is null)
        {
            // nada a fazer
            await tx.RollbackAsync();
            return;
        }

        // 2) Soft delete no grupo
        grupo.Excluido = true;
        grupo.Status = false;
        grupo.IdUsuarioAlteracao = idUsuario;
        grupo.DataAlteracao = agora;
        _context.GrupoExtras.Update(grupo);

        // 3) Buscar todos os EXTRAS deste grupo (mesmo que já estejam excluidos)
        var extras = await _context.Extras
            .IgnoreQueryFilters()
            .Where(e => e.IdGrupoExtra == idGrupoExtra)
            .ToListAsync();

        // 4) Soft delete nos extras.
        foreach (var extra in extras)
        {
            extra.Excluido = true;
            extra.Status = false;
            extra.IdUsuarioAlteracao = idUsuario;
            extra.DataAlteracao = agora;
        }

        if (extras.Count > 0)
        {
            _context.Extras.UpdateRange(extras);
        }

        // 5) Desativar links:
        if (grupo.GrupoExtraTamanhos is not null)
        {
            foreach (var vinc in grupo.GrupoExtraTamanhos)
            {
                if (vinc.Ativo)
                {
                    vinc.Ativo = false;
                    vinc.IdUsuarioAlteracao = idUsuario;
                    vinc.DataAlteracao = agora;
                }
            }
        }

        if (grupo.GrupoExtraGrupos is not null)
        {
            foreach (var vinc in grupo.GrupoExtraGrupos)
            {
                if (vinc.Ativo)
                {
                    vinc.Ativo = false;
                    vinc.IdUsuarioAlteracao = idUsuario;
                    vinc.DataAlteracao = agora;
                }
            }
        }

        // All the changes are written in one SaveChangesAsync inside the transaction, and the
        // commit comes only after it succeeds.
        await _context.SaveChangesAsync();
        await tx.CommitAsync();
    }

    public async Task<List<IGrupoExtraRepositorio.ExtraExportRow>> ListarExtrasParaExportacaoAsync(int idEmpresa)
    {
        // Only groups that are active and not deleted are exported.
        var gruposUsados = _context.Set<GrupoExtra>().AsNoTracking()
            .Where(ge => ge.IdEmpresa == idEmpresa && ge.Status && !ge.Excluido);

        var extras = _context.Set<Extra>().AsNoTracking();

        // This is an inner join on IdGrupoExtra, so groups with no matching active, non-deleted
        // extras produce no rows.
        var q = gruposUsados
       .Join(
           extras,
           ge => ge.Id,
           e => e.IdGrupoExtra,
           (ge, e) => new { ge, e }
       )
       .Where(x => x.e.Status && !x.e.Excluido);

        // A blank Descricao falls back to Nome, and a null ValorAdicional is exported as 0.
        var lista = await q.Select(x => new IGrupoExtraRepositorio.ExtraExportRow
        {
            ListaGrupoExtra = x.ge.CodigoTerceiro,                 
            CodigoExtra = x.e.CodigoTerceiro,                 
            Descricao = !string.IsNullOrWhiteSpace(x.e.Descricao) ? x.e.Descricao : x.e.Nome,
            Valor = x.e.ValorAdicional ?? 0m
        }).ToListAsync();

        return lista;
    }

}
