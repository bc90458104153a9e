/*
 * Mutable snapshot of the automation service's health for one company. It holds connectivity,
 * database and authentication flags, queue and claim counts, MMC integration figures, startup and
 * loop progress, day-rollover diagnostics and running totals. Timestamps are nullable, so an event
 * not yet recorded stays null. Strings default to empty rather than null, except
 * PedidoMmcMaisAntigo, which can be null.
 */
using System;

namespace ZaldeLia.Gerenciador.Models
{
    public sealed class AutomationHealthView
    {
        public int EmpresaId { get; set; }

        public string Status { get; set; } = "";

        public DateTime? UltimoCicloUtc { get; set; }

        public DateTime? UltimaApiOkUtc { get; set; }

        public DateTime? UltimaInternetOkUtc { get; set; }

        public DateTime? UltimoLoginOkUtc { get; set; }

        public string CaixaId { get; set; } = "";

        public DateTime? UltimoTimezoneOkUtc { get; set; }

        public string TimeZoneId { get; set; } = "";

        public bool InternetDisponivel { get; set; }

        public bool ApiDisponivel { get; set; }

        public bool DatabaseDisponivel { get; set; }

        public bool Autenticado { get; set; }

        public bool TimeZoneCarregado { get; set; }

        public int FalhasConsecutivas { get; set; }

        /// <summary>
        /// The Quantidade counts are int and start at zero, so a count that was never filled in
        /// looks the same as a real zero.
        /// </summary>
        public int QuantidadeApiQueueState { get; set; }

        public int QuantidadeClaimsLocais { get; set; }

        public int QuantidadeClaimsAguardandoReceived { get; set; }

        public int QuantidadeClaimsProcessando { get; set; }

        public int QuantidadeClaimsAguardandoConfirmacaoApi { get; set; }

        public int QuantidadePendenteImpressao { get; set; }

        /// <summary>
        /// Unlike the other strings, this one starts as "Disabled" rather than empty, so an unset
        /// MMC status reads as disabled.
        /// </summary>
        public string StatusMmc { get; set; } = "Disabled";

        public bool IntegracaoMmcAtiva { get; set; }

        public int QuantidadePendenteMmc { get; set; }

        public string? PedidoMmcMaisAntigo { get; set; }

        /// <summary>
        /// Age in fractional minutes, kept as double, so 90 seconds is 1.5.
        /// </summary>
        public double TempoPedidoMmcMaisAntigoMinutos { get; set; }

        public DateTime? UltimaImportacaoMmcUtc { get; set; }

        public DateTime? UltimoPedidoRecebidoUtc { get; set; }

        public DateTime? UltimoPedidoProcessadoUtc { get; set; }

        public DateTime? OperacaoAtualInicioUtc { get; set; }

        public string EstadoLoop { get; set; } = "";

        public string OperacaoAtual { get; set; } = "";

        public DateTime? StartupUtc { get; set; }

        public bool StartupConcluido { get; set; }

        public int TentativasStartup { get; set; }

        public DateTime? UltimoCicloCompletoUtc { get; set; }

        public DateTime? UltimaConsultaPedidosUtc { get; set; }

        public DateTime? UltimaConsultaPedidosSucessoUtc { get; set; }

        public DateTime? UltimaValidacaoOperacionalUtc { get; set; }

        public DateTime? UltimaViradaDiaUtc { get; set; }

        public bool UltimaViradaDiaOk { get; set; }

        public string DiaLocalEmpresa { get; set; } = "";

        /// <summary>
        /// The Total counters are long, unlike the int counts above, so long-running totals have
        /// more room before overflow.
        /// </summary>
        public long TotalCiclosExecutados { get; set; }

        public long TotalConsultasPedidos { get; set; }

        public long TotalConsultasPedidosSucesso { get; set; }

        public string DiagnosticoViradaDia { get; set; } = "";

        public long TotalRecuperacoes { get; set; }

        public long TotalRecuperacoesSucesso { get; set; }

        public bool GerenciadorEmExecucao { get; set; }

        public DateTime? UltimaValidacaoGerenciadorUtc { get; set; }

        public DateTime? UltimaSolicitacaoAberturaGerenciadorUtc { get; set; }
    }
}
