namespace ZaldeLia.Core.Util
{
    /// <summary>
    /// Brazilian states: turns a state name or code into its two-letter code.
    /// </summary>
    public static class UFBrasil
    {
        private static readonly Dictionary<string, string> PorNome = new(StringComparer.OrdinalIgnoreCase)
        {
            ["ACRE"] = "AC", ["ALAGOAS"] = "AL", ["AMAPA"] = "AP", ["AMAZONAS"] = "AM", ["BAHIA"] = "BA",
            ["CEARA"] = "CE", ["DISTRITO FEDERAL"] = "DF", ["ESPIRITO SANTO"] = "ES", ["GOIAS"] = "GO",
            ["MARANHAO"] = "MA", ["MATO GROSSO"] = "MT", ["MATO GROSSO DO SUL"] = "MS", ["MINAS GERAIS"] = "MG",
            ["PARA"] = "PA", ["PARAIBA"] = "PB", ["PARANA"] = "PR", ["PERNAMBUCO"] = "PE", ["PIAUI"] = "PI",
            ["RIO DE JANEIRO"] = "RJ", ["RIO GRANDE DO NORTE"] = "RN", ["RIO GRANDE DO SUL"] = "RS",
            ["RONDONIA"] = "RO", ["RORAIMA"] = "RR", ["SANTA CATARINA"] = "SC", ["SAO PAULO"] = "SP",
            ["SERGIPE"] = "SE", ["TOCANTINS"] = "TO"
        };

        /// <summary>
        /// "São Paulo" and "sp" give "SP". A value that names no state is returned trimmed and
        /// upper-cased; null gives "".
        /// </summary>
        public static string NormalizeUfSigla(string? uf)
        {
            var s = Texto.StripAccents(uf).Trim().ToUpperInvariant();
            return PorNome.TryGetValue(s, out var sigla) ? sigla : s;
        }
    }
}
