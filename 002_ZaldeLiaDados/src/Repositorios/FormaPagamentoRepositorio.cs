/*
 * Reads and writes payment methods (FormaPagamento) through the EF Core context, mostly limited to
 * one company, whose id comes either from the user's IdEmpresa or from a parameter. Saving picks
 * insert or update from the Id and commits at once. Most list and lookup methods use AsNoTracking,
 * so their results are detached from the context. Duplicate checks compare the trimmed,
 * upper-cased Nome or CodigoTerceiro within a company and can exclude one id.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Entidades.Produto;
using Microsoft.EntityFrameworkCore;

namespace ZaldeLia.Dados.Repositorios;

public class FormaPagamentoRepositorio : IFormaPagamentoRepositorio
{
    private readonly ZaldeLiaDbContext _context;

    public FormaPagamentoRepositorio(ZaldeLiaDbContext context)
    {
        _context = context;
    }

    public async Task<FormaPagamento> SalvarAsync(FormaPagamento forma)
    {
        // An Id of 0 marks a new record to Add. Any other Id goes through Update, which marks
        // every property modified, so the object passed in must carry all its fields.
        if (forma.Id == 0)
        {
            _context.FormasPagamento.Add(forma);
        }
        else
        {
            _context.FormasPagamento.Update(forma);
        }

        await _context.SaveChangesAsync();

        return forma;
    }

    /// <summary>
    /// FindAsync looks in the context's tracked entities before querying, and the result stays
    /// tracked.
    /// </summary>
    public async Task<FormaPagamento?> BuscarPorIdAsync(int id)
    {
        return await _context.FormasPagamento
            .FindAsync(id);
    }

    /// <summary>
    /// Returns the contracting company by key, not a payment method.
    /// </summary>
    public async Task<EmpresaContratante?> BuscarPorIdEmpresaAsync(int idEmpresa)
    {
        return await _context.EmpresaContratantes
            .FindAsync(idEmpresa);
    }

    /// <summary>
    /// The id lookup is limited to the user's company, so an id from another company yields null.
    /// The result is tracked, unlike the list methods.
    /// </summary>
    public async Task<FormaPagamento?> ConsultaAsync(Usuario usuario, int idForma)
    {
        return await _context.FormasPagamento
            .FirstOrDefaultAsync(f => f.Id == idForma && f.IdEmpresa == usuario.IdEmpresa);
    }

    public async Task<List<FormaPagamento>> BuscarTodosAsync(Usuario usuario)
    {
        return await _context.FormasPagamento
            .AsNoTracking()
            .Where(f => f.IdEmpresa == usuario.IdEmpresa)
            .OrderBy(f => f.Ordem)
            .ThenBy(f => f.Nome)
            .ToListAsync();
    }

    /// <summary>
    /// Bate com Nome ou CodigoTerceiro. Status null = todos; true/false = filtra Ativo/Inativo.
    /// </summary>
    public async Task<List<FormaPagamento>> BuscarTodosFiltradoAsync(Usuario usuario, string? consulta, bool? status)
    {
        var termo = (consulta ?? "").Trim();
        if (!string.IsNullOrEmpty(termo))
        {
            // The backslash is escaped first so the escapes added next are not doubled. For
            // example, "50%" becomes "%50\%%", so the percent sign matches literally.
            termo = termo
                .Replace("\\", "\\\\")
                .Replace("%", "\\%")
                .Replace("_", "\\_");
            termo = "%" + termo + "%";
        }

        var q = _context.FormasPagamento
            .AsNoTracking()
            .Where(f => f.IdEmpresa == usuario.IdEmpresa);

        // termo is empty when consulta is null or blank, so no text filter is applied.
        if (!string.IsNullOrWhiteSpace(termo))
        {
            q = q.Where(f =>
                EF.Functions.ILike(f.Nome, termo, "\\")
                || EF.Functions.ILike(f.CodigoTerceiro, termo, "\\"));
        }

        if (status.HasValue)
        {
            q = q.Where(f => f.Status == status.Value);
        }

        return await q
            .OrderBy(f => f.Ordem)
            .ThenBy(f => f.Nome)
            .ToListAsync();
    }

    /// <summary>
    /// A null or blank nome becomes empty and matches only names that are blank after trimming.
    /// With idIgnorar 7, record 7 itself is not counted; 0 excludes nothing.
    /// </summary>
    public async Task<bool> ExisteOutroComMesmoNomeAsync(int idEmpresa, string nome, int idIgnorar = 0)
    {
        var n = (nome ?? "").Trim();
        return await _context.FormasPagamento.AnyAsync(f =>
            f.IdEmpresa == idEmpresa
            && f.Nome != null
            && f.Nome.Trim().ToUpper() == n.ToUpper()
            && (idIgnorar == 0 || f.Id != idIgnorar));
    }

    /// <summary>
    /// Applies the same rules as the name check, to CodigoTerceiro.
    /// </summary>
    public async Task<bool> ExisteOutroComMesmoCodigoAsync(int idEmpresa, string codigoTerceiro, int idIgnorar = 0)
    {
        var c = (codigoTerceiro ?? "").Trim();
        return await _context.FormasPagamento.AnyAsync(f =>
            f.IdEmpresa == idEmpresa
            && f.CodigoTerceiro != null
            && f.CodigoTerceiro.Trim().ToUpper() == c.ToUpper()
            && (idIgnorar == 0 || f.Id != idIgnorar));
    }

    public async Task ExcluirAsync(int idForma)
    {
        // Looks the record up by Id alone. A missing id returns quietly instead of failing.
        var entity = await _context.FormasPagamento
            .FirstOrDefaultAsync(f => f.Id == idForma);

        if (entity is null)
        {
            return;
        }

        _context.FormasPagamento.Remove(entity);
        await _context.SaveChangesAsync();
    }

    public async Task<List<FormaPagamento>> BuscarPorEmpresaAsync(int idEmpresa, bool? status, bool? disponivelOnline)
    {
        var q = _context.FormasPagamento
            .AsNoTracking()
            .Where(f => f.IdEmpresa == idEmpresa);

        // Each filter applies only when it has a value, so two nulls return all of the company's
        // methods.
        if (status.HasValue)
        {
            q = q.Where(f => f.Status == status.Value);
        }

        if (disponivelOnline.HasValue)
        {
            q = q.Where(f => f.DisponivelOnline == disponivelOnline.Value);
        }

        return await q
            .OrderBy(f => f.Ordem)
            .ThenBy(f => f.Nome)
            .ToListAsync();
    }

    public async Task<FormaPagamento?> BuscarPorCodigoTerceiroAsync(int idEmpresa, string codigo)
    {
        if (string.IsNullOrWhiteSpace(codigo))
        {
            return null;
        }

        var c = codigo.Trim();

        // Both sides are trimmed and upper-cased, so " pix " matches "PIX".
        return await _context.FormasPagamento
            .AsNoTracking()
            .FirstOrDefaultAsync(f =>
                f.IdEmpresa == idEmpresa
                && f.CodigoTerceiro != null
                && f.CodigoTerceiro.Trim().ToUpper() == c.ToUpper());
    }

    public async Task<FormaPagamento?> ObterPorCodigoAsync(int idEmpresa, string codigoTerceiro)
    {
        var cod = (codigoTerceiro ?? "").Trim();
        if (string.IsNullOrEmpty(cod))
        {
            return null;
        }

        // Unlike BuscarPorCodigoTerceiroAsync, only the input is trimmed. The stored code is
        // compared as it is, with no trimming or upper-casing.
        return await _context.FormasPagamento
            .AsNoTracking()
            .FirstOrDefaultAsync(f => f.IdEmpresa == idEmpresa && f.CodigoTerceiro == cod);
    }

    public async Task<FormaPagamento?> ObterPorNomeAsync(int idEmpresa, string nome)
    {
        var n = (nome ?? "").Trim();
        if (string.IsNullOrEmpty(n))
        {
            return null;
        }

        // The stored Nome is compared as it is, and only the input is trimmed.
        return await _context.FormasPagamento
            .AsNoTracking()
            .FirstOrDefaultAsync(f => f.IdEmpresa == idEmpresa && f.Nome == n);
    }

    public async Task<List<FormaPagamentoRow>> ListarFormasPagamentoAsync(int idEmpresa)
    {
        return await _context.Set<FormaPagamento>()
            .AsNoTracking()
            .Where(fp => fp.IdEmpresa == idEmpresa && fp.Status)
            .OrderBy(fp => fp.Ordem)
            .Select(fp => new FormaPagamentoRow
            {
                Codigo = fp.CodigoTerceiro,
                Nome = fp.Nome,
                Descricao = fp.Descricao,
                Ordem = fp.Ordem,
                Ativo = fp.Status
            })
            .ToListAsync();
    }

    public IQueryable<FormaPagamento> QueryFormasPagamento()
    {
        // Returns an untracked query with no company filter, for callers to compose.
        return _context.Set<FormaPagamento>().AsNoTracking();
    }
}
