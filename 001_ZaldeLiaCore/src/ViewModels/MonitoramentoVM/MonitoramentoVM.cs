/*
 * View models for a machine-monitoring dashboard. The index model holds filters, status counters,
 * a company select list and one row per installation. The detail model extends that row with UTC
 * timestamps and maintenance state. Two further models cover a log-list modal and a single log
 * entry with its JSON details.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels.MonitoramentoVM
{
    public class MonitoramentoIndexVM
    {
        public string? PesquisarHostname { get; set; }
        public int? EmpresaId { get; set; }
        public string? Versao { get; set; }
        public string? StatusGeral { get; set; }
        public string? Automation { get; set; }

        /// <summary>
        /// Plain counters set by whoever builds the model; nothing here derives them from Itens.
        /// </summary>
        public int Online { get; set; }
        public int Atencao { get; set; }
        public int Erro { get; set; }
        public int Offline { get; set; }
        public int Manutencao { get; set; }

        public List<SelectListItem> Empresas { get; set; } = new();
        public List<MonitoramentoItemVM> Itens { get; set; } = new();
    }

  /// <summary>
  /// One monitored installation, identified by InstallId and MonitoramentoLocalId, with its
  /// company, versions, health flags and error counts.
  /// </summary>
  public class MonitoramentoItemVM
{
    public Guid MonitoramentoLocalId { get; set; }
    public Guid InstallId { get; set; }

    public int EmpresaId { get; set; }
    public string EmpresaNome { get; set; } = "";

    public string Hostname { get; set; } = "";
    public string VersaoAtual { get; set; } = "0.0.0.0";

    /// <summary>
    /// Status and StatusGeral are separate strings. Their defaults differ, so a row that is never
    /// filled reads as status "ok" but overall "Offline".
    /// </summary>
    public string Status { get; set; } = "ok";
    public string StatusGeral { get; set; } = "Offline";

    public string? IpMaquina { get; set; }
    /// <summary>
    /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime UltimoHeartbeat { get; set; }
    public bool AtualizadoRecente { get; set; }

    public int QtdeLogsHoje { get; set; }
    public int QtdeErrosHoje { get; set; }

    public DateTime CriadoEm { get; set; }

    public int? CaixaId { get; set; }
    public string? CaixaNome { get; set; }

    public string? MacAddress { get; set; }
    public string? MachineFingerprint { get; set; }
    public string? MachineGuid { get; set; }

    public string? VersaoGerenciador { get; set; }
    public string? VersaoAutomation { get; set; }
    public string? VersaoAtualizador { get; set; }
    public string? VersaoBootstrapper { get; set; }

    public string? AutomationServiceStatus { get; set; }
    public string? AutomationHealthStatus { get; set; }

    /// <summary>
    /// Nullable, so each check has a third state besides true and false when no value was set.
    /// </summary>
    public bool? InternetDisponivel { get; set; }
    public bool? ApiDisponivel { get; set; }
    public bool? DatabaseDisponivel { get; set; }

    public string? TimeZoneId { get; set; }

    public int QuantidadeErrosAtuais { get; set; }
    public string? UltimoErro { get; set; }
}

    public class MonitoramentoLogsModalVM
    {
        public Guid InstallId { get; set; }
        public string Hostname { get; set; } = "";
        public string EmpresaNome { get; set; } = "";
        public string? VersaoAtual { get; set; }
        public List<MonitoramentoLogLinhaVM> Logs { get; set; } = new();
    }

    /// <summary>
    /// Inherits every row field and adds the extra detail fields.
    /// </summary>
    public class MonitoramentoDetalheVM : MonitoramentoItemVM
    {
        public string? MacAddressesJson { get; set; }

        public bool? TimeZoneCarregado { get; set; }

        public DateTime? AutomationStartupUtc { get; set; }
        public DateTime? UltimaSupervisaoAutomationUtc { get; set; }
        public DateTime? UltimaConsultaPedidosUtc { get; set; }
        public DateTime? UltimoPedidoRecebidoUtc { get; set; }
        public DateTime? UltimoPedidoProcessadoUtc { get; set; }
        public DateTime? UltimoErroEmUtc { get; set; }

        public bool EmManutencao { get; set; }
        public string? StatusDetalhe { get; set; }
    }

    public class MonitoramentoLogLinhaVM
    {
        public long Id { get; set; }
        public string Nivel { get; set; } = "info";
        public string Mensagem { get; set; } = "";
        public DateTime CriadoEm { get; set; }
        /// <summary>
        /// Log rows carry only this flag; the JSON itself lives in MonitoramentoLogDetalheVM.
        /// </summary>
        public bool TemDetalhes { get; set; }
    }

    public class MonitoramentoLogDetalheVM
    {
        public long Id { get; set; }
        public Guid InstallId { get; set; }

        public string Hostname { get; set; } = "";
        public string EmpresaNome { get; set; } = "";

        public string Nivel { get; set; } = "info";
        public string Mensagem { get; set; } = "";
        public DateTime CriadoEm { get; set; }

        public string? DetalhesJson { get; set; }
    }
}
