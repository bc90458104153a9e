/*
 * Builds a weekly DiaAtendimento view model for a modal and saves it back, with both calls scoped
 * by empresa and usuario ids and cancellable.
 */
using ZaldeLia.Core.ViewModels;

namespace ZaldeLia.Negocio.Interface
{
    public interface IDiaAtendimentoNegocio
    {
        Task<DiaAtendimentoSemanalViewModel> MontarModalAsync(int idEmpresa, int idUsuario, CancellationToken ct);
        Task<(bool ok, string msg)> SalvarSemanaAsync(DiaAtendimentoSemanalViewModel model, int idEmpresa, int idUsuario, CancellationToken ct);
    }
}
