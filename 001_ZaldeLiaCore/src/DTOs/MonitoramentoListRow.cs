/*
 * List row wrapping a MonitoramentoLocal with a company name and counts of logs and errors for
 * today.
 */
using ZaldeLia.Entidades.Infra;

namespace ZaldeLia.Core.DTOs;

public class MonitoramentoListRow
{
    public MonitoramentoLocal M { get; set; }
    public string EmpresaNome { get; set; }
    public int QtdeLogsHoje { get; set; }
    public int QtdeErrosHoje { get; set; }
}
