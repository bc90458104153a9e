namespace ZaldeLia.Core.DTOs
{
    /// <summary>
    /// Dashboard period: "Hoje" when TipoConsulta is null.
    /// </summary>
    public class DashboardFiltroDTO
    {
        public string? TipoConsulta { get; set; }
    }

    /// <summary>
    /// One order line of the dashboard export; Data is already formatted.
    /// </summary>
    public class PedidoExportLinhaDTO
    {
        public string Numero { get; set; } = "";
        public string Cliente { get; set; } = "";
        public string Telefone { get; set; } = "";
        public string? Cpf { get; set; }
        public string Status { get; set; } = "";
        public decimal Valor { get; set; }
        public string Data { get; set; } = "";
    }
}
