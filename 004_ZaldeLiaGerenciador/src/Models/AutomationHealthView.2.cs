/*
 * Mutable snapshot of one company's automation health: availability flags, last-success
 * timestamps, queue and claim counters, MMC integration state, startup and loop progress,
 * day-rollover results and running totals. It holds data only, with no logic. Most strings start
 * empty, StatusMmc starts as "Disabled", and nullable timestamps stay null until the matching
 * event is recorded.
 */
using System;

namespace ZaldeLia.Gerenciador.Models
{
    public sealed class AutomationHealthView
    {
        public int EmpresaId { get; set; }
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// The Utc suffix is a naming convention only; DateTime? properties do not enforce
        /// DateTimeKind, so whoever sets them must supply UTC values.
        /// </summary>
        public DateTime? UltimoCicloUtc { get; set; }
        public DateTime? UltimaApiOkUtc { get; set; }
        public DateTime? UltimaInternetOkUtc { get; set; }
        public DateTime? UltimoLoginOkUtc { get; set; }
        public string CaixaId { get; set; } = string.Empty;
        public string TimeZoneId { get; set; } = string.Empty;
        public DateTime? UltimoTimezoneOkUtc { get; set; }
        public bool InternetDisponivel { get; set; }
        public bool ApiDisponivel { get; set; }
        public bool DatabaseDisponivel { get; set; }
        public bool Autenticado { get; set; }
        public bool TimeZoneCarregado { get; set; }
        public DateTime? UltimoPedidoRecebidoUtc { get; set; }
        public DateTime? UltimoPedidoProcessadoUtc { get; set; }
        public int FalhasConsecutivas { get; set; }
        public int QuantidadeApiQueueState { get; set; }
        public int QuantidadeClaimsLocais { get; set; }
        public int QuantidadeClaimsAguardandoReceived { get; set; }
        public int QuantidadeClaimsProcessando { get; set; }
        public int QuantidadeClaimsAguardandoConfirmacaoApi { get; set; }
        public int QuantidadePendenteImpressao { get; set; }
        public bool IntegracaoMmcAtiva { get; set; }
        public int QuantidadePendenteMmc { get; set; }
        /// <summary>
        /// Unlike the other strings it has no initializer, so it is null until assigned.
        /// </summary>
        public string PedidoMmcMaisAntigo { get; set; }
        /// <summary>
        /// Held as double so fractional minutes are kept.
        /// </summary>
        public double TempoPedidoMmcMaisAntigoMinutos { get; set; }
        public DateTime? UltimaImportacaoMmcUtc { get; set; }
        public string StatusMmc { get; set; } = "Disabled";
        public DateTime? StartupUtc { get; set; }
        public bool StartupConcluido { get; set; }
        public int TentativasStartup { get; set; }
        public DateTime? UltimoCicloCompletoUtc { get; set; }
        public string EstadoLoop { get; set; } = string.Empty;
        public DateTime? UltimaConsultaPedidosUtc { get; set; }
        public DateTime? UltimaConsultaPedidosSucessoUtc { get; set; }
        public DateTime? UltimaValidacaoOperacionalUtc { get; set; }
        public DateTime? UltimaViradaDiaUtc { get; set; }
        /// <summary>
        /// Only meaningful alongside UltimaViradaDiaUtc; while that is null, false does not mean a
        /// rollover failed.
        /// </summary>
        public bool UltimaViradaDiaOk { get; set; }
        public string DiaLocalEmpresa { get; set; } = string.Empty;
        public string DiagnosticoViradaDia { get; set; } = string.Empty;
        /// <summary>
        /// These totals are long, unlike the int queue counts above, so they can grow past the int
        /// range.
        /// </summary>
        public long TotalCiclosExecutados { get; set; }
        public long TotalConsultasPedidos { get; set; }
        public long TotalConsultasPedidosSucesso { get; set; }
        public long TotalRecuperacoes { get; set; }
        public long TotalRecuperacoesSucesso { get; set; }
        public bool GerenciadorEmExecucao { get; set; }
        public DateTime? UltimaValidacaoGerenciadorUtc { get; set; }
        public DateTime? UltimaSolicitacaoAberturaGerenciadorUtc { get; set; }
    }
}
