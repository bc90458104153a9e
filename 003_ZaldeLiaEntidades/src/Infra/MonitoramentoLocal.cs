/*
 * Holds the state of one monitored local installation: machine identity, versions of its
 * components, health flags, timestamps of order activity, and rollout and maintenance markers.
 * Each instance is tied to an install by InstallId and to a company by EmpresaId. It owns a
 * collection of MonitoramentoLocalLog entries, and each entry points back through its
 * Monitoramento navigation. The class has no logic; its defaults are set when an instance is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
namespace ZaldeLia.Entidades.Infra
{
    public class MonitoramentoLocal
    {
        /// <summary>
        /// A new Guid is drawn each time an instance is constructed, so the key already has a value
        /// before the entity is first saved.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public Guid InstallId { get; set; }

        public int EmpresaId { get; set; }

        public int? CaixaId { get; set; }
        public string? CaixaNome { get; set; }

        public string Hostname { get; set; } = string.Empty;
        public string? IpMaquina { get; set; }
        public string? MacAddress { get; set; }
        public string? MacAddressesJson { get; set; }
        public string? MachineGuid { get; set; }
        public string? MachineFingerprint { get; set; }
        public DateTime? UltimaMudancaIpUtc { get; set; }

        public string VersaoAtual { get; set; } = "0.0.0.0";
        public string? VersaoGerenciador { get; set; }
        public string? VersaoAutomation { get; set; }
        public string? VersaoAtualizador { get; set; }
        public string? VersaoBootstrapper { get; set; }

        public string Status { get; set; } = "ok";
        public string? AutomationServiceStatus { get; set; }
        public string? AutomationHealthStatus { get; set; }
        /// <summary>
        /// These nullable flags have three states, so null stays distinct from an explicit false.
        /// </summary>
        public bool? InternetDisponivel { get; set; }
        public bool? ApiDisponivel { get; set; }
        public bool? DatabaseDisponivel { get; set; }
        public bool? TimeZoneCarregado { get; set; }
        public string? TimeZoneId { get; set; }
        public bool? AutomationStartupConcluido { get; set; }
        public DateTime? AutomationStartupUtc { get; set; }
        public DateTime? UltimaSupervisaoAutomationUtc { get; set; }
        public DateTime? UltimaConsultaPedidosUtc { get; set; }
        public DateTime? UltimoPedidoRecebidoUtc { get; set; }
        public DateTime? UltimoPedidoProcessadoUtc { get; set; }
        public int QuantidadeErrosAtuais { get; set; }
        public string? UltimoErro { get; set; }
        public DateTime? UltimoErroEmUtc { get; set; }
        public string? StatusDetalhe { get; set; }

        /// <summary>
        /// Defaults to the UTC moment of construction, so a fresh record already carries a
        /// heartbeat time equal to its creation time.
        /// </summary>
        public DateTime UltimoHeartbeat { get; set; } = DateTime.UtcNow;

        public DateTime CriadoEm { get; set; } = DateTime.UtcNow;

        public DateTime AtualizadoEm { get; set; } = DateTime.UtcNow;

        public bool EmManutencao { get; set; } = false;

        public bool Arquivado { get; set; } = false;

        public bool AtualizadoRecente { get; set; } = false;
        public int? RolloutOrdem { get; set; }
        public DateTime? RolloutNotBefore { get; set; }
        public string? Tags { get; set; }
        /// <summary>
        /// Starts as an empty list, so logs can be added to a new instance without a null check.
        /// </summary>
        public ICollection<MonitoramentoLocalLog> Logs { get; set; } = new List<MonitoramentoLocalLog>();
    }
}
