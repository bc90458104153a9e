/*
 * Manages product version records through the repository: listing capped at 500 rows, lookup,
 * save, delete, and fetching the latest active version for a name and channel. Saving rejects a
 * trimmed Nome+Canal+Versao key already used by a different record. IsNewer compares two version
 * strings. Parse splits each into major.minor.patch plus a suffix, Compare orders the numbers and
 * then ranks a version without a suffix above one with a suffix, and ComparePre orders two
 * suffixes part by part.
 */
using ZaldeLia.Entidades.Infra;
using ZaldeLia.Core.ViewModels.VersaoProdVM;

using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Negocio.Interface;
using System;
using System.Text.RegularExpressions;

using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Servicos;


public class VersaoProdNegocio : IVersaoProdNegocio
{
    private readonly IVersaoProdRepositorio _repo;

    public VersaoProdNegocio(IVersaoProdRepositorio repo) => _repo = repo;

    /// <summary>
    /// The listing is always capped at 500 rows, whatever the filters are.
    /// </summary>
    public Task<System.Collections.Generic.List<VersaoProd>> ListarAsync(string? pesquisar, string? canal, System.Threading.CancellationToken ct = default)
        => _repo.ListarAsync(pesquisar, canal, take: 500, ct);

    public Task<VersaoProd?> ObterAsync(int id, CancellationToken ct = default)
        => _repo.ObterPorIdAsync(id, ct);

    /// <summary>
    /// Fields are checked in order, and only the first missing one is reported.
    /// </summary>
    public async Task<(bool ok, string msg)> SalvarAsync(VersaoProdEditVM vm, CancellationToken ct = default)
    {
        if (vm == null) return (false, "Dados inválidos.");
        if (string.IsNullOrWhiteSpace(vm.Nome)) return (false, "Nome obrigatório.");
        if (string.IsNullOrWhiteSpace(vm.Canal)) return (false, "Canal obrigatório.");
        if (string.IsNullOrWhiteSpace(vm.Versao)) return (false, "Versão obrigatória.");
        if (string.IsNullOrWhiteSpace(vm.UrlRepositorio)) return (false, "URL do pacote obrigatória.");

        // Evitar duplicar chave Nome+Canal+Versao
        var existente = await _repo.ObterPorChaveUnicaAsync(vm.Nome.Trim(), vm.Canal.Trim(), vm.Versao.Trim(), ct);
        // A match with the same Id is the record being edited, so it is not a conflict.
        if (existente != null && existente.Id != vm.Id)
            return (false, "Já existe um registro para este Nome/Canal/Versão.");

        VersaoProd ent;
        if (vm.Id == 0)
        {
            // The URL typed as UrlRepositorio is stored in UrlPacoteZip, and all text fields are
            // trimmed as in the key check.
            ent = new VersaoProd
            {
                Nome = vm.Nome.Trim(),
                Canal = vm.Canal.Trim(),
                Versao = vm.Versao.Trim(),
                UrlPacoteZip = vm.UrlRepositorio.Trim(),
                Observacao = vm.Observacao?.Trim(),
                Ativo = vm.Ativo
            };
        }
        else
        {
            // If the id is not found, a new entity carrying vm.Id is passed to the repository
            // instead of returning an error.
            ent = await _repo.ObterPorIdAsync(vm.Id, ct) ?? new VersaoProd { Id = vm.Id };
            ent.Nome = vm.Nome.Trim();
            ent.Canal = vm.Canal.Trim();
            ent.Versao = vm.Versao.Trim();
            ent.UrlPacoteZip = vm.UrlRepositorio.Trim();
            ent.Observacao = vm.Observacao?.Trim();
            ent.Ativo = vm.Ativo;
        }

        await _repo.SalvarAsync(ent, ct);
        return (true, "Versão salva com sucesso!");
    }

    public async Task<(bool ok, string msg)> ExcluirAsync(int id, CancellationToken ct = default)
    {
        // Checking first means a missing id returns a message instead of calling the repository's
        // delete.
        var ent = await _repo.ObterPorIdAsync(id, ct);
        if (ent == null) return (false, "Registro não encontrado.");

        await _repo.ExcluirAsync(id, ct);
        return (true, "Excluído com sucesso!");
    }

    public async Task<(bool ok, VersaoProd? dados, string? erro)> ObterUltimaAtivaAsync(string nome, string canal, CancellationToken ct = default)
    {
        var dados = await _repo.ObterUltimaAtivaAsync(nome, canal, ct);
        return dados == null
            ? (false, null, "Nenhuma versão ativa encontrada.")
            : (true, dados, null);
    }



    /// <summary>
    /// Uses the same repository call as ObterUltimaAtivaAsync but returns the entity or null with
    /// no message.
    /// </summary>
    public Task<VersaoProd?> ObterUltimaAsync(string nome, string canal, CancellationToken ct = default)
        => _repo.ObterUltimaAtivaAsync(nome, canal, ct);


   

    /// <summary>
    /// Returns true only when the local version is strictly lower, so equal versions give false.
    /// Unparseable strings count as 0.0.0: IsNewer("abc", "0.0.1") is true.
    /// </summary>
    public bool IsNewer(string versaoLocal, string versaoServidor)
    {
        // retorna true se versaoLocal < versaoServidor
        var a = Parse(versaoLocal);
        var b = Parse(versaoServidor);
        return Compare(a, b) < 0;
    }

    // Suporta: 1.0.0, 1.2.3-alpha, 1.2.3-beta.2 etc (SemVer-like)
    private static (int Major, int Minor, int Patch, string? Pre) Parse(string v)
    {
        if (string.IsNullOrWhiteSpace(v)) return (0, 0, 0, null);
        var s = v.Trim();

        // separa principal + pré-release (-alpha.1 etc)
        var match = Regex.Match(s, @"^(?<M>\d+)\.(?<m>\d+)\.(?<p>\d+)(?<s>[-\.].+)?$");
        // Exactly three numeric parts are required, so "1.2" or "v1.2.3" become 0.0.0. A trailing
        // part starting with '-' or '.' is kept as the suffix: "1.2.3-beta.2" gives
        // (1,2,3,"-beta.2").
        if (!match.Success) return (0, 0, 0, null);

        // A digit run too large for int fails TryParse and leaves that part as 0.
        int.TryParse(match.Groups["M"]?.Value, out var major);
        int.TryParse(match.Groups["m"]?.Value, out var minor);
        int.TryParse(match.Groups["p"]?.Value, out var patch);
        // An unmatched group yields an empty string, not null. Compare handles both with
        // IsNullOrEmpty.
        var pre = match.Groups["s"]?.Value;

        return (major, minor, patch, pre);
    }

    private static int Compare((int Major, int Minor, int Patch, string? Pre) A, (int Major, int Minor, int Patch, string? Pre) B)
    {
        // Major, minor and patch are compared numerically in that order, and the first difference
        // decides.
        if (A.Major != B.Major) return A.Major.CompareTo(B.Major);
        if (A.Minor != B.Minor) return A.Minor.CompareTo(B.Minor);
        if (A.Patch != B.Patch) return A.Patch.CompareTo(B.Patch);

        // versão sem pre-release é maior que com pre-release
        var aPre = !string.IsNullOrEmpty(A.Pre);
        var bPre = !string.IsNullOrEmpty(B.Pre);

        // A suffix ranks lower than none: 1.0.0-alpha against 1.0.0 sets aPre only and returns -1.
        if (aPre && bPre) return ComparePre(A.Pre!, B.Pre!);
        if (aPre == bPre) return 0;
        return aPre ? -1 : 1;
    }

    private static int ComparePre(string a, string b)
    {
        // All leading '-' and '.' characters are stripped, so "-beta.2" splits into ["beta", "2"].
        var pa = a.TrimStart('-', '.').Split('.');
        var pb = b.TrimStart('-', '.').Split('.');
        for (int i = 0; i < Math.Min(pa.Length, pb.Length); i++)
        {
            var na = int.TryParse(pa[i], out var ia);
            var nb = int.TryParse(pb[i], out var ib);
            // Two numeric parts compare as numbers, a numeric part ranks below a text part, and
            // two text parts compare ordinally. For "beta.2" against "beta.10", "beta" ties and 2
            // < 10 gives -1.
            int c = na && nb ? ia.CompareTo(ib) : na ? -1 : nb ? 1 : string.CompareOrdinal(pa[i], pb[i]);
            if (c != 0) return c;
        }
        // When every shared part is equal, the shorter suffix ranks lower: "alpha" < "alpha.1".
        return pa.Length.CompareTo(pb.Length);
    }

}
