/*
 * Describes one command sent to a monitored installation, linked by InstallId and
 * MonitoramentoLocalId. It holds the command's parameters, lifecycle timestamps, outcome and the
 * issuing user.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Infra
{
    public class MonitoramentoLocalComando
    {
        public long Id { get; set; }

        /// <summary>
        /// Format N gives 32 hex digits without hyphens, with a fresh value for each constructed
        /// instance.
        /// </summary>
        public string RequestId { get; set; } = Guid.NewGuid().ToString("N");

        public Guid InstallId { get; set; }

        public Guid MonitoramentoLocalId { get; set; }

        public string Tipo { get; set; } = "";

        public string? ParametrosJson { get; set; }

        public string Status { get; set; } = "Pendente";

        public DateTime CriadoEmUtc { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Set at construction to ten minutes after that moment; for example, an instance built at
        /// 12:00:00 UTC expires at 12:10:00 UTC.
        /// </summary>
        public DateTime ExpiraEmUtc { get; set; } = DateTime.UtcNow.AddMinutes(10);

        public DateTime? RecebidoEmUtc { get; set; }
        public DateTime? IniciadoEmUtc { get; set; }
        public DateTime? ConcluidoEmUtc { get; set; }
        public string? Resultado { get; set; }
        public string? Erro { get; set; }

        public int? UsuarioId { get; set; }
        public string? UsuarioNome { get; set; }

        public MonitoramentoLocal? Monitoramento { get; set; }
    }
}
