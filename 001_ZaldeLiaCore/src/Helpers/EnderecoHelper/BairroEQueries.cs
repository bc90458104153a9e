/*
 * Validates two parts of a Brazilian address and reports failure as tuple values with a Portuguese
 * message rather than by throwing. BairroValidator picks a neighborhood from the Google fields,
 * then a caller-supplied CEP lookup, then the typed text; it tidies the choice with Sanitize and
 * rejects it with IsGibberish. CepCoherenceValidator checks that a CEP has eight digits and
 * resolves it through BrasilAPI, with ViaCEP as fallback, over one shared HttpClient. It then
 * requires the form's city and UF to match the result, while one CEP is answered from a fixed rule
 * without any request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ZaldeLia.Core.Util; // DigitsOnly
using System.Linq;

namespace ZaldeLia.Core.Helpers.EnderecoHelper
{
    /// <summary>Validação/normalização de BAIRRO de uso comum (evita textos aleatórios).</summary>
    public static class BairroValidator
    {
        /// <summary>
        /// Matched case-insensitively against the whole trimmed uppercase text and against the same
        /// text with all whitespace removed, so "As Df" is caught as ASDF.
        /// </summary>
        private static readonly HashSet<string> Blacklist = new(StringComparer.OrdinalIgnoreCase)
        {
            "TESTE","TEST","ASD","ASDF","ASDASD","QWERTY","ZXCV","ZXCVB","AAAA","BBBB","CCCC","DDDD","XXXX","SSSS","FFFF"
        };

        /// <summary>
        /// Words that Sanitize keeps lowercase; matching is case-insensitive but on whole words
        /// only, so "DO" becomes "do" while "Dona" is title-cased.
        /// </summary>
        private static readonly HashSet<string> LowerKeep = new(
            new[] { "de","da","do","das","dos","e","d'","são","santo","santa" }, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns null for null or blank input. Otherwise it trims, collapses whitespace runs to
        /// one space, title-cases each word not in LowerKeep, then collapses repeated hyphens,
        /// apostrophes or dots. Example: "  vila   DO  sol.." becomes "Vila do Sol.".
        /// </summary>
        public static string? Sanitize(string? bairro)
        {
            if (string.IsNullOrWhiteSpace(bairro)) return null;
            var b = bairro.Trim();

            // normaliza espaços
            b = Regex.Replace(b, @"\s+", " ");

            // Title Case suave mantendo preposições em minúsculo
            var words = b.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                var w = words[i];
                // Split drops empty entries, so w[0] always exists; the first character is
                // uppercased and the rest lowercased, so "MARIA" becomes "Maria".
                words[i] = LowerKeep.Contains(w)
                    ? w.ToLowerInvariant()
                    : char.ToUpperInvariant(w[0]) + (w.Length > 1 ? w.Substring(1).ToLowerInvariant() : "");
            }
            b = string.Join(' ', words);

            // pontuação repetida (ex.: "--", "..")
            b = Regex.Replace(b, @"([\-'\.])\1+", "$1");

            return string.IsNullOrWhiteSpace(b) ? null : b;
        }

        /// <summary>Heurística simples para detectar “lero-lero”, testes, etc.</summary>
        public static bool IsGibberish(string? bairro)
        {
            // Blank counts as gibberish, so callers get a rejection rather than an empty
            // neighborhood.
            if (string.IsNullOrWhiteSpace(bairro)) return true;

            // The checks below run in order on the trimmed uppercase text, and the first hit
            // returns true; onlyLetters holds that text with all whitespace removed, not only its
            // letters.
            var up = bairro.ToUpperInvariant().Trim();
            var onlyLetters = Regex.Replace(up, @"\s+", ""); // compacta espaços

            // Blacklist curta
            if (Blacklist.Contains(up) || Blacklist.Contains(onlyLetters)) return true;

            // Tamanho
            if (up.Length < 3 || up.Length > 80) return true;

            // Precisa ter pelo menos 1 vogal (inclui acentuadas)
            if (!Regex.IsMatch(up, @"[AEIOUÁÉÍÓÚÂÊÔÃÕ]")) return true;

            // Muitas letras iguais seguidas
            if (Regex.IsMatch(up, @"(.)\1{2,}")) return true; // ex: "KKKK", "AAAAA"

            // Dígitos demais (bairro não deveria ter números)
            if (Regex.IsMatch(up, @"\d{4,}")) return true;

            // Caracteres fora do conjunto esperado
            if (!Regex.IsMatch(up, @"^[A-Z0-9ÁÉÍÓÚÂÊÔÃÕÇ\s\.\-']+$")) return true;

            // Reaching here means the text has 3 to 80 characters, at least one vowel, no run of
            // three identical characters ("KKK"), no run of four digits, and only letters, digits,
            // the listed accented capitals, Ç, whitespace, dot, hyphen and apostrophe.
            return false;
        }

        /// <summary>
        /// Combina bairro digitado com o bairro/sublocalidade que o Google Place retornou.
        /// Se o digitado estiver “estranho” ou vazio, usa o do Place.
        /// Breve garantia de formato canônico.
        /// </summary>
        public static async Task<(bool ok, string? bairroFinal, string? erro)> ValidateAndCompleteAsync(
            string? bairroDigitado,
            string? bairroFromGoogle,
            string? sublocalidadeFromGoogle,
            string? cepDigits,
            Func<string /*cep 8 dígitos*/, CancellationToken,
                Task<(bool found, string? neighborhood)>> consultarCep,
            CancellationToken ct)
        {
            // 1) fonte prioritária: Google
            string? candidato = !string.IsNullOrWhiteSpace(bairroFromGoogle)
                ? bairroFromGoogle
                : sublocalidadeFromGoogle;

            // 2) se ainda sem candidato e temos CEP, tenta consulta de CEP
            if (string.IsNullOrWhiteSpace(candidato) && !string.IsNullOrWhiteSpace(cepDigits) && cepDigits!.Length == 8 && consultarCep != null)
            {
                // The lookup runs only when neither Google field has text, the CEP has exactly 8
                // characters and a delegate was given. Any exception from it, cancellation
                // included, is swallowed, so a failing lookup falls through to the typed
                // neighborhood.
                try
                {
                    var cep = await consultarCep(cepDigits!, ct);
                    // A hit counts only when found is true and the name is non-blank; the name is
                    // trimmed before use.
                    if (cep.found && !string.IsNullOrWhiteSpace(cep.neighborhood))
                        candidato = cep.neighborhood!.Trim();
                }
                catch { }
            }

            // 3) fallback: o que o usuário digitou
            if (string.IsNullOrWhiteSpace(candidato)) candidato = bairroDigitado;

            // 4) sanitização + lero-lero
            var final = Sanitize(candidato);
            // The chosen candidate must pass both checks whatever its source; a Google value
            // flagged as gibberish is rejected rather than replaced by the typed text.
            if (string.IsNullOrWhiteSpace(final) || IsGibberish(final))
                return (false, null, "Bairro inválido. Selecione um bairro existente para o CEP/cidade (evite textos aleatórios).");

            // On success the error is null and bairroFinal is the sanitized text.
            return (true, final, null);
        }
    }

    /// <summary>Valida se CEP bate com UF/Cidade via BrasilAPI/ViaCEP.</summary>
    public static class CepCoherenceValidator
    {
        /// <summary>
        /// One shared client for all lookups; each call waits at most 10 seconds. A caller may
        /// replace it (a client with its own handler).
        /// </summary>
        public static HttpClient Http { get; set; } = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// Source-neutral result of a CEP lookup. Missing fields are empty strings, never null, so
        /// ValidateAsync can trim them directly.
        /// </summary>
        private sealed class CepInfo
        {
            public string Cep { get; init; } = "";
            public string State { get; init; } = "";
            public string City { get; init; } = "";
            public string Neighborhood { get; init; } = "";
            public string Street { get; init; } = "";
        }

        /// <summary>
        /// Rejects any cleaned value whose length is not 8, and any CEP made of one repeated digit
        /// such as 11111111; the digits are returned even on failure.
        /// </summary>
        private static (bool ok, string? error, string digits) ValidateCepFormat(string? cepRaw)
        {
            var d = Texto.DigitsOnly(cepRaw ?? "");
            if (d.Length != 8) return (false, "CEP inválido. Use 8 dígitos.", d);
            if (Regex.IsMatch(d, @"^(\d)\1{7}$")) return (false, "CEP inválido.", d);
            return (true, null, d);
        }

        /// <summary>
        /// A non-success status yields null so that FetchCepInfoAsync tries ViaCEP; network errors
        /// and malformed JSON throw and are caught there.
        /// </summary>
        private static async Task<CepInfo?> FetchBrasilApiAsync(string cep, CancellationToken ct)
        {
            using var r = await Http.GetAsync($"https://brasilapi.com.br/api/cep/v2/{cep}", ct);
            if (!r.IsSuccessStatusCode) return null;

            await using var s = await r.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(s, cancellationToken: ct);
            var root = doc.RootElement;

            // The cep is stripped of non-digits and falls back to the requested CEP when the
            // property is absent or null. Each later field reads the BrasilAPI name first and the
            // ViaCEP-style name second, and is otherwise empty.
            string cepDigits = root.TryGetProperty("cep", out var pCep) ? Regex.Replace(pCep.GetString() ?? cep, @"\D", "") : cep;
            string state = root.TryGetProperty("state", out var pState) ? (pState.GetString() ?? "")
                          : root.TryGetProperty("uf", out var pUf) ? (pUf.GetString() ?? "") : "";

            string city = root.TryGetProperty("city", out var pCity) ? (pCity.GetString() ?? "")
                          : root.TryGetProperty("localidade", out var pLoc) ? (pLoc.GetString() ?? "") : "";

            string neighborhood = root.TryGetProperty("neighborhood", out var pNbh) ? (pNbh.GetString() ?? "")
                                 : root.TryGetProperty("bairro", out var pBai) ? (pBai.GetString() ?? "") : "";

            string street = root.TryGetProperty("street", out var pStr) ? (pStr.GetString() ?? "")
                           : root.TryGetProperty("logradouro", out var pLog) ? (pLog.GetString() ?? "") : "";

            return new CepInfo
            {
                Cep = cepDigits,
                State = state,
                City = city,
                Neighborhood = neighborhood,
                Street = street
            };
        }

        /// <summary>
        /// Same mapping as the BrasilAPI reader, but using only the ViaCEP field names.
        /// </summary>
        private static async Task<CepInfo?> FetchViaCepAsync(string cep, CancellationToken ct)
        {
            using var r = await Http.GetAsync($"https://viacep.com.br/ws/{cep}/json/", ct);
            if (!r.IsSuccessStatusCode) return null;

            await using var s = await r.Content.ReadAsStreamAsync(ct);
            using var doc = await JsonDocument.ParseAsync(s, cancellationToken: ct);
            var root = doc.RootElement;

            // A body whose erro property is the JSON literal true is treated as not found, the
            // same as a failed status.
            if (root.TryGetProperty("erro", out var erro) && erro.ValueKind == JsonValueKind.True) return null;

            string cepDigits = root.TryGetProperty("cep", out var pCep) ? Regex.Replace(pCep.GetString() ?? cep, @"\D", "") : cep;
            string state = root.TryGetProperty("uf", out var pUf) ? (pUf.GetString() ?? "") : "";
            string city = root.TryGetProperty("localidade", out var pLoc) ? (pLoc.GetString() ?? "") : "";
            string neighborhood = root.TryGetProperty("bairro", out var pBai) ? (pBai.GetString() ?? "") : "";
            string street = root.TryGetProperty("logradouro", out var pLog) ? (pLog.GetString() ?? "") : "";

            return new CepInfo
            {
                Cep = cepDigits,
                State = state,
                City = city,
                Neighborhood = neighborhood,
                Street = street
            };
        }

        /// <summary>
        /// BrasilAPI is tried first, and ViaCEP only when that returned null or threw. All
        /// exceptions are swallowed, so null means neither source produced data.
        /// </summary>
        private static async Task<CepInfo?> FetchCepInfoAsync(string cep, CancellationToken ct)
        {
            CepInfo? info = null;
            try { info = await FetchBrasilApiAsync(cep, ct); } catch { }
            if (info is null) { try { info = await FetchViaCepAsync(cep, ct); } catch { } }
            return info;
        }

        /// <summary>Regra: Cidade/UF do form precisam bater com o CEP.</summary>
        public static async Task<(bool ok, string? error, string? cidadeFinal, string? ufFinal)>
            ValidateAsync(string? cepDigitsOrRaw, string? cidade, string? uf, CancellationToken ct)
        {
            // Format errors return before any request is made; cep is the cleaned 8-digit value
            // used for the rest of the method.
            var (fmtOk, fmtErr, cep) = ValidateCepFormat(cepDigitsOrRaw);
            if (!fmtOk)
                return (false, fmtErr, null, null);

            // REGRA: CEP 62570000 → Estado CE e cidade Bela Cruz (obrigatório)
            if (cep == "62570000")
            {
                // This CEP is checked against fixed values without a lookup. On both success and
                // failure the canonical city and UF are returned so the caller can show them.
                var ufRequerido = "CE";
                var cidadeCanonica = "Bela Cruz"; // exibição
                var cidadeCmp = Texto.StripAccents((cidade ?? "").Trim());
                var ufInformado = (uf ?? "").Trim();

                // The city comparison is case-insensitive on the trimmed city after
                // Texto.StripAccents, so "bela cruz" passes; the UF is only trimmed, so "ce"
                // passes too.
                var cidadeOk = string.Equals(cidadeCmp, "Bela Cruz", StringComparison.OrdinalIgnoreCase);
                var ufOk = string.Equals(ufInformado, ufRequerido, StringComparison.OrdinalIgnoreCase);

                if (!ufOk || !cidadeOk)
                {
                    return (false, "Para o CEP 62570000 o Estado deve ser CE e a cidade Bela Cruz.", cidadeCanonica, ufRequerido);
                }

                return (true, null, cidadeCanonica, ufRequerido);
            }

            // From here the result depends on the external services. A null info, or one lacking
            // city or state, gives a cannot-validate error rather than a mismatch.
            var info = await FetchCepInfoAsync(cep, ct);
            if (info is null || string.IsNullOrWhiteSpace(info.City) || string.IsNullOrWhiteSpace(info.State))
                return (false, "Não foi possível validar o CEP informado no momento.", null, null);

            // comparação tolerante: UF maiúsculo, cidade sem acento e case-insensitive
            string cidadeNorm = Texto.StripAccents((cidade ?? "").Trim());
            // cidadeUpper holds the form's UF, trimmed and uppercased, while cidadeNorm holds the
            // form's city.
            string cidadeUpper = (uf ?? "").Trim().ToUpperInvariant();

            string cepCidade = Texto.StripAccents(info.City.Trim());
            string cepUf = (info.State ?? "").Trim().ToUpperInvariant();

            // Both UF and city must be equal ignoring case, so a form UF of "sp" matches a
            // returned "SP". A city that differs in any character other than case, after accent
            // stripping on both sides, fails.
            bool okMatch =
                string.Equals(cidadeUpper, cepUf, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(cidadeNorm, cepCidade, StringComparison.OrdinalIgnoreCase);

            // The mismatch result still carries the looked-up city and state so the form can be
            // corrected to them.
            if (!okMatch)
                return (false, $"Cidade/UF não conferem com o CEP. Para {cep}, espere {info.City}/{info.State}.", info.City, info.State);

            // On success the looked-up spelling is returned, not the form's, so accents and casing
            // come from the CEP service.
            return (true, null, info.City, info.State);
        }
    }

}
