// Stand-in for the data behind the outside geocoding, routing and CEP services (Google, HERE,
// openrouteservice, BrasilAPI, ViaCEP): a small in-memory table of sample Brazilian streets, with CEPs
// and approximate coordinates, and the matching and geometry the answers are computed with.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ZaldeLia.Stubs.ServicosExternos;

/// <summary>
/// A stretch of street: numbers <see cref="NumIni"/>..<see cref="NumFim"/> run along a straight line
/// from (LatIni, LngIni) to (LatFim, LngFim).
/// </summary>
public sealed record Logradouro(
    string Rua, string Bairro, string Cidade, string Uf, string Estado, string Cep, string Ibge,
    double LatIni, double LngIni, double LatFim, double LngFim, int NumIni, int NumFim)
{
    internal string RuaNorm { get; } = TabelaEnderecos.Normalizar(Rua);
    internal string BairroNorm { get; } = TabelaEnderecos.Normalizar(Bairro);
    internal string CidadeNorm { get; } = TabelaEnderecos.Normalizar(Cidade);
    internal string EstadoNorm { get; } = TabelaEnderecos.Normalizar(Estado);
    internal double LatMeio => (LatIni + LatFim) / 2;
    internal double LngMeio => (LngIni + LngFim) / 2;
}

public enum Nivel { Numero, Rua, Bairro, Cidade, Cep }

/// <summary>An address found by geocoding or reverse geocoding; empty strings where the level has no value.</summary>
public sealed record Endereco(
    Nivel Nivel, double Lat, double Lng, string Rua, string Numero, string Bairro, string Cidade,
    string Uf, string Estado, string Cep, string Ibge, double DistanciaM = 0)
{
    public string CepFormatado => Cep.Length == 8 ? $"{Cep[..5]}-{Cep[5..]}" : Cep;
}

public static class TabelaEnderecos
{
    // Declared before the table: the table's rows normalise their names with it.
    private static readonly Dictionary<string, string> Abreviacoes = new()
    {
        // (No abbreviation that is also a state code, such as AL or PE.)
        ["av"] = "avenida", ["r"] = "rua", ["pca"] = "praca", ["trav"] = "travessa", ["tv"] = "travessa",
        ["sen"] = "senador", ["cel"] = "coronel", ["dr"] = "doutor",
    };

    public static readonly IReadOnlyList<Logradouro> Ruas = new Logradouro[]
    {
        new("Avenida Paulista", "Bela Vista", "São Paulo", "SP", "São Paulo", "01310100", "3550308", -23.5709, -46.6450, -23.5558, -46.6622, 1, 2500),
        new("Rua Augusta", "Consolação", "São Paulo", "SP", "São Paulo", "01305000", "3550308", -23.5537, -46.6524, -23.5618, -46.6590, 1, 1500),
        new("Praça da Sé", "Sé", "São Paulo", "SP", "São Paulo", "01001000", "3550308", -23.5499, -46.6345, -23.5508, -46.6330, 1, 200),
        new("Avenida Atlântica", "Copacabana", "Rio de Janeiro", "RJ", "Rio de Janeiro", "22021001", "3304557", -22.9630, -43.1690, -22.9860, -43.1890, 1, 4000),
        new("Avenida Beira Mar", "Meireles", "Fortaleza", "CE", "Ceará", "60165121", "2304400", -3.7240, -38.4990, -3.7260, -38.4850, 1, 4000),
        new("Rua Barão do Rio Branco", "Centro", "Fortaleza", "CE", "Ceará", "60025061", "2304400", -3.7225, -38.5270, -3.7330, -38.5260, 1, 2000),
        new("Rua São José", "Centro", "Bela Cruz", "CE", "Ceará", "62570000", "2302008", -3.0490, -40.1720, -3.0520, -40.1690, 1, 800),
        new("Avenida Senador Virgílio Távora", "Centro", "Bela Cruz", "CE", "Ceará", "62570000", "2302008", -3.0450, -40.1750, -3.0500, -40.1650, 1, 1500),
        new("Rua Francisco Ferreira", "Alto São Francisco", "Bela Cruz", "CE", "Ceará", "62570000", "2302008", -3.0560, -40.1700, -3.0580, -40.1660, 1, 600),
    };

    private const double RaioTerraM = 6_371_000;
    private const double FatorViario = 1.3;

    /// <summary>Lower case, no accents, words separated by single spaces, commas kept as their own words.</summary>
    public static string Normalizar(string texto)
    {
        var sem = new StringBuilder();
        foreach (var c in (texto ?? "").Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
            sem.Append(c == ',' ? " , " : char.IsLetterOrDigit(c) ? char.ToLowerInvariant(c) : ' ');
        }
        var palavras = sem.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => Abreviacoes.TryGetValue(p, out var longa) ? longa : p);
        return string.Join(' ', palavras);
    }

    public static string SoDigitos(string? s) => new((s ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Finds the free-text address in the table: the most specific level the text names.</summary>
    public static Endereco? Geocodificar(string texto)
    {
        var norm = " " + Normalizar(texto) + " ";
        var ceps = Regex.Matches(texto ?? "", @"\b\d{5}-?\d{3}\b").Select(m => SoDigitos(m.Value)).ToHashSet();
        bool Tem(string nome) => nome.Length > 0 && norm.Contains(" " + nome + " ");

        // A city named in the text keeps streets of other cities out.
        var cidades = Ruas.Where(r => Tem(r.CidadeNorm)).Select(r => r.CidadeNorm).ToHashSet();

        Logradouro? melhor = null;
        int melhorPontos = 0;
        bool melhorRua = false, melhorBairro = false, melhorCidade = false;
        foreach (var r in Ruas)
        {
            if (cidades.Count > 0 && !cidades.Contains(r.CidadeNorm)) continue;
            bool rua = Tem(r.RuaNorm), cidade = Tem(r.CidadeNorm), bairro = Tem(r.BairroNorm), cep = ceps.Contains(r.Cep);
            bool uf = Tem(r.Uf.ToLowerInvariant()) || Tem(r.EstadoNorm);
            if (!rua && !cidade && !cep) continue;

            int pontos = (rua ? 8 : 0) + (cep ? 4 : 0) + (bairro ? 2 : 0) + (cidade ? 2 : 0) + (uf ? 1 : 0);
            if (pontos > melhorPontos)
            {
                (melhor, melhorPontos, melhorRua, melhorBairro, melhorCidade) = (r, pontos, rua, bairro, cidade);
            }
        }
        if (melhor == null) return null;

        if (melhorRua)
        {
            int? numero = NumeroAposRua(norm, melhor.RuaNorm);
            if (numero is int n && n >= melhor.NumIni && n <= melhor.NumFim)
            {
                double t = melhor.NumFim == melhor.NumIni ? 0 : (double)(n - melhor.NumIni) / (melhor.NumFim - melhor.NumIni);
                return DaRua(melhor, Nivel.Numero, melhor.LatIni + t * (melhor.LatFim - melhor.LatIni),
                    melhor.LngIni + t * (melhor.LngFim - melhor.LngIni), n.ToString(CultureInfo.InvariantCulture));
            }
            return DaRua(melhor, Nivel.Rua, melhor.LatMeio, melhor.LngMeio, "");
        }

        if (melhorBairro)
            return Area(Nivel.Bairro, Ruas.Where(r => r.CidadeNorm == melhor.CidadeNorm && r.BairroNorm == melhor.BairroNorm));
        if (melhorCidade)
            return Area(Nivel.Cidade, Ruas.Where(r => r.CidadeNorm == melhor.CidadeNorm));
        return Area(Nivel.Cep, Ruas.Where(r => r.Cep == melhor.Cep));
    }

    /// <summary>The house number written after the street name, before the next comma.</summary>
    private static int? NumeroAposRua(string norm, string ruaNorm)
    {
        int i = norm.IndexOf(" " + ruaNorm + " ", StringComparison.Ordinal);
        foreach (var palavra in norm[(i + ruaNorm.Length + 2)..].Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (palavra == ",") break;
            if (palavra.Length <= 5 && palavra.All(char.IsDigit)) return int.Parse(palavra, CultureInfo.InvariantCulture);
        }
        return null;
    }

    /// <summary>The street nearest the point (within 200 m), else the nearest city (within 20 km).</summary>
    public static Endereco? Reverso(double lat, double lng)
    {
        Logradouro? melhor = null;
        double melhorDist = double.MaxValue, melhorT = 0;
        foreach (var r in Ruas)
        {
            // Projection on the segment in a local flat plane (longitude scaled by cos(latitude)).
            double k = Math.Cos(lat * Math.PI / 180);
            double ax = r.LngIni * k, ay = r.LatIni, bx = r.LngFim * k, by = r.LatFim, px = lng * k, py = lat;
            double dx = bx - ax, dy = by - ay, len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : Math.Clamp(((px - ax) * dx + (py - ay) * dy) / len2, 0, 1);
            double d = DistanciaM(lat, lng, r.LatIni + t * (r.LatFim - r.LatIni), r.LngIni + t * (r.LngFim - r.LngIni));
            if (d < melhorDist) (melhor, melhorDist, melhorT) = (r, d, t);
        }
        if (melhor == null) return null;

        if (melhorDist <= 200)
        {
            int numero = (int)Math.Round(melhor.NumIni + melhorT * (melhor.NumFim - melhor.NumIni));
            return DaRua(melhor, Nivel.Numero, lat, lng, numero.ToString(CultureInfo.InvariantCulture)) with { DistanciaM = melhorDist };
        }

        var cidade = Ruas.GroupBy(r => r.CidadeNorm)
            .Select(g => Area(Nivel.Cidade, g))
            .MinBy(a => DistanciaM(lat, lng, a.Lat, a.Lng))!;
        double dc = DistanciaM(lat, lng, cidade.Lat, cidade.Lng);
        return dc <= 20_000 ? cidade with { Lat = lat, Lng = lng, DistanciaM = dc } : null;
    }

    /// <summary>CEP look-up: what every street with that CEP has in common.</summary>
    public static Endereco? PorCep(string cep)
    {
        var ruas = Ruas.Where(r => r.Cep == cep).ToList();
        return ruas.Count == 0 ? null : Area(Nivel.Cep, ruas);
    }

    private static Endereco DaRua(Logradouro r, Nivel nivel, double lat, double lng, string numero)
        => new(nivel, lat, lng, r.Rua, numero, r.Bairro, r.Cidade, r.Uf, r.Estado, r.Cep, r.Ibge);

    /// <summary>A district, city or CEP area: centred on its streets, with the fields they all share.</summary>
    private static Endereco Area(Nivel nivel, IEnumerable<Logradouro> ruas)
    {
        var lista = ruas.ToList();
        string Comum(Func<Logradouro, string> campo) => lista.Select(campo).Distinct().Count() == 1 ? campo(lista[0]) : "";
        // A city names no district or street, a district no street; a CEP area names what it covers.
        return new Endereco(nivel, lista.Average(r => r.LatMeio), lista.Average(r => r.LngMeio),
            nivel == Nivel.Cep ? Comum(r => r.Rua) : "", "", nivel == Nivel.Cidade ? "" : Comum(r => r.Bairro),
            Comum(r => r.Cidade), Comum(r => r.Uf), Comum(r => r.Estado), Comum(r => r.Cep), Comum(r => r.Ibge));
    }

    /// <summary>Great-circle (haversine) distance in metres.</summary>
    public static double DistanciaM(double lat1, double lng1, double lat2, double lng2)
    {
        double r = Math.PI / 180;
        double dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLng / 2), 2);
        return 2 * RaioTerraM * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    /// <summary>A route between two points: great-circle distance times a road factor, at an average speed.</summary>
    public static (double Metros, double Segundos) Rota(double lat1, double lng1, double lat2, double lng2, double kmPorHora)
    {
        double metros = DistanciaM(lat1, lng1, lat2, lng2) * FatorViario;
        return (metros, metros / (kmPorHora / 3.6));
    }
}
