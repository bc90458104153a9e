/*
 * Last known internet, API and time-zone state. Nullable flags let "not yet known" (null) stay
 * distinct from a checked false.
 */
using System;

namespace ZaldeLia.Gerenciador.Models
{
    public sealed class GerenciadorConnectivityState
    {
        public bool? InternetDisponivel { get; init; }

        public bool? ApiDisponivel { get; init; }

        public DateTime? UltimaInternetOkUtc { get; init; }

        public DateTime? UltimaApiOkUtc { get; init; }

        public string? TimeZoneId { get; init; }

        /// <summary>
        /// True only for a non-blank id, so an empty or whitespace TimeZoneId counts as
        /// unavailable.
        /// </summary>
        public bool TimeZoneDisponivel =>
            !string.IsNullOrWhiteSpace(TimeZoneId);

        public DateTime? AtualizadoEmUtc { get; init; }
    }
}
