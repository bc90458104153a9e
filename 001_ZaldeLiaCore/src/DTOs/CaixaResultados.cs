/*
 * Result objects for opening and closing a cash register, and a register summary. All properties
 * are init-only, so values are fixed once the object is built. The summary derives the cash
 * expected in the drawer from its own totals.
 */
using ZaldeLia.Entidades.Atendimento;

namespace ZaldeLia.Core.DTOs
{
    public sealed class AbrirCaixaResultado
    {
        public bool Sucesso { get; init; }
        public string Mensagem { get; init; } = string.Empty;
        public CaixaOperador? Caixa { get; init; }
    }

    public sealed class FecharCaixaResultado
    {
        public bool Sucesso { get; init; }
        public string Mensagem { get; init; } = string.Empty;
        public decimal ValorFinalCalculado { get; init; }
        public decimal Diferenca { get; init; }
    }

    public sealed class ResumoCaixaDTO
    {
        public CaixaOperador? Caixa { get; init; }
        public int QuantidadeVendas { get; init; }
        public decimal TotalVendido { get; init; }
        public decimal TotalDinheiro { get; init; }
        public decimal TotalPix { get; init; }
        public decimal TotalDebito { get; init; }
        public decimal TotalCredito { get; init; }

        /// <summary>
        /// Opening amount plus cash sales; with no Caixa the opening counts as 0, e.g. 100 + 35.50
        /// = 135.50.
        /// </summary>
        public decimal DinheiroEsperado =>
            (Caixa?.ValorInicial ?? 0m) + TotalDinheiro;
    }
}
