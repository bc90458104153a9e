/*
 * Flat row types for lookup data: payment methods, sizes, group-size and product-size links, and
 * per-kilometre delivery fee bands. Each type only holds properties, and string codes default to
 * empty so they are not null unless a caller sets them to null.
 */
namespace ZaldeLia.Dados.Interfaces
{
    // ---------- Row sem paginar ----------
    public sealed class FormaPagamentoRow
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string Descricao { get; set; } = string.Empty;
        public int Ordem { get; set; }
        public bool Ativo { get; set; }
    }

    public sealed class TamanhoRow
    {
        public string Codigo { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        /// <summary>
        /// Unlike FormaPagamentoRow, the size description is nullable.
        /// </summary>
        public string? Descricao { get; set; }
        public int Ordem { get; set; }
        public bool Ativo { get; set; }
    }

    public sealed class GrupoTamanhoRow
    {
        public string CodigoGrupo { get; set; } = string.Empty;
        public string CodigoTamanho { get; set; } = string.Empty;
        public int Ordem { get; set; }
        public bool Ativo { get; set; }
    }

    public sealed class ProdutoTamanhoRow
    {
        public string CodigoProduto { get; set; } = string.Empty;
        public string CodigoTamanho { get; set; } = string.Empty;
        /// <summary>
        /// A product-size link may have no price of its own, so Valor is nullable.
        /// </summary>
        public decimal? Valor { get; set; }
        public int Ordem { get; set; }
        public bool Ativo { get; set; }
    }
    // Linha mínima para montar a matriz de faixas
    public sealed class TaxaEntregaKmRow
    {
        /// <summary>
        /// ListarFaixasKmAsync fills KmDe and KmAte from DistanciaMinKm and DistanciaMaxKm and
        /// drops rules where either is null, so rows from that method have both bounds set.
        /// </summary>
        public decimal? KmDe { get; set; }
        public decimal? KmAte { get; set; }
        public decimal? Valor { get; set; }
        /// <summary>
        /// Filled from ValorMinimoEntregaGratis on the source rule.
        /// </summary>
        public decimal? MinimoGratis { get; set; }
        public bool Ativo { get; set; }
    }
}
