/*
 * One log line from an installation, with a level, a message and optional details, linked by
 * InstallId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Infra
{
    public class MonitoramentoLocalLog
    {
        public long Id { get; set; }

        public Guid InstallId { get; set; }

        /// <summary>
        /// Nullable, so a log row can exist without a linked monitoring record.
        /// </summary>
        public Guid? MonitoramentoLocalId { get; set; }

        public string Nivel { get; set; } = "info";

        public string Mensagem { get; set; } = string.Empty;

        public string? Detalhes { get; set; }

        public DateTime CriadoEm { get; set; } = DateTime.UtcNow;

        public MonitoramentoLocal? Monitoramento { get; set; }
    }
}
