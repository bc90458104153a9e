using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.Helpers.Endereco
{
    /// <summary>
    /// Expects cepDigits as digits only and the city, district and street already passed through
    /// EnderecoNormalizeHelper.Normalizar, since the rule side is normalised that way before exact
    /// comparison.
    /// </summary>
    public static class TaxaEnderecoMatcher
    {
        /// <summary>
        /// Aplica regras de CEP (prefixo), cidade e bairro (exatos, quando informados) e rua (bônus).
        /// Retorna (match, score, cepLen).
        /// </summary>
        public static (bool match, int score, int cepLen) MatchEnderecoRegra(
            TaxaEntregaRegra r, string cepDigits, string cidadeNorm, string bairroNorm, string ruaNorm)
        {
            // Helpers de normalização para comparação
            string cidRegra = EnderecoNormalizeHelper.Normalizar(r.Cidade);
            string baiRegra = EnderecoNormalizeHelper.Normalizar(r.Bairro);
            string ruaRegra = EnderecoNormalizeHelper.Normalizar(r.Rua);

            // CEP (se informado na regra): precisa bater EXATO por PREFIXO
            int cepLen = 0;
            // Only dashes and outer spaces are removed, so a rule CEP with dots or inner spaces
            // will never match as a prefix.
            string cepRegra = (r.Cep ?? "").Replace("-", "").Trim();
            if (!string.IsNullOrWhiteSpace(cepRegra))
            {
                if (string.IsNullOrWhiteSpace(cepDigits)) return (false, 0, 0);
                // Prefix match lets a short rule cover a whole range: rule "6257" matches
                // "62570000" and adds 4 to the score.
                if (!cepDigits.StartsWith(cepRegra)) return (false, 0, 0);
                cepLen = cepRegra.Length;
            }

            // Cidade: se informada na regra, TEM que bater (exato)
            if (!string.IsNullOrWhiteSpace(cidRegra))
                if (!string.Equals(cidRegra, cidadeNorm)) return (false, 0, 0);

            // Bairro: mesma lógica de cidade (exato, se informado)
            if (!string.IsNullOrWhiteSpace(baiRegra))
                if (!string.Equals(baiRegra, bairroNorm)) return (false, 0, 0);

            // Rua (opcional, pode ser bônus forte)
            bool ruaBate = false;
            if (!string.IsNullOrWhiteSpace(ruaRegra))
            {
                // A street given in the rule and equal to the rule's own district counts as a hit
                // even if the customer's street differs.
                ruaBate = string.Equals(ruaRegra, ruaNorm)
                       || ruaNorm.Contains(ruaRegra)
                       || string.Equals(ruaRegra, baiRegra); // fallback: lugar é bairro
            }

            // Pontuação
            int score =
                (ruaBate ? 1000 : 0) +
                (string.IsNullOrWhiteSpace(baiRegra) ? 0 : 100) +
                (string.IsNullOrWhiteSpace(cidRegra) ? 0 : 10) +
                cepLen;

            // Score weights: street 1000, district 100, city 10, plus CEP prefix length (0 to 8),
            // so a rule with a street always outranks one without. Example: "6257" with city and
            // district gives 4 + 10 + 100 = 114.
            return (true, score, cepLen);
        }

        /// <summary>
        /// Monta a string de origem para auditoria (ORIGEM: por_endereco ...).
        /// </summary>
        public static string MontarOrigemEndereco(TaxaEntregaRegra r)
        {
            // The parts keep the rule's raw values, without normalisation, so the audit shows what
            // was entered.
            var partes = new System.Collections.Generic.List<string> { "por_endereco" };
            if (!string.IsNullOrWhiteSpace(r.Cep)) partes.Add("CEP:" + r.Cep);
            if (!string.IsNullOrWhiteSpace(r.Cidade)) partes.Add("CID:" + r.Cidade);
            if (!string.IsNullOrWhiteSpace(r.Bairro)) partes.Add("BAI:" + r.Bairro);
            if (!string.IsNullOrWhiteSpace(r.Rua)) partes.Add("RUA:" + r.Rua);
            return string.Join(" | ", partes);
        }
    }
}
