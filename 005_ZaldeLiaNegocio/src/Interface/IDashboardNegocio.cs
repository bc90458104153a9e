/*
 * Both methods take an empresa id, a DashboardFiltroDTO and a time zone id, and return dashboard
 * or export DTOs.
 */
using ZaldeLia.Core.DTOs;

namespace ZaldeLia.Negocio.Interface
{
    public interface IDashboardNegocio
    {
        Task<DashboardDadosDTO> BuscarDadosAsync(int idEmpresa, DashboardFiltroDTO filtro, string timeZoneId);
        Task<DashboardExportDTO> ExportarAsync(int idEmpresa, DashboardFiltroDTO filtro, string timeZoneId);
    }
}
