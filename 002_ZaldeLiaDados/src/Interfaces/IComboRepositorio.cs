/*
 * Declares storage for combos and their items: a duplicate-name check, saves, and lookups either
 * through a Usuario or by a raw company id. It also covers deletions and building the wizard view
 * model for one step.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using ZaldeLia.Core.ViewModels;

namespace ZaldeLia.Dados.Interfaces
{
    public interface IComboRepositorio
    {

        /// <summary>
        /// The third argument names a combo id to leave out of the name check.
        /// </summary>
        Task<bool> ExisteNomeComboAsync(int idEmpresa, string nome, int idIgnorarId);
        Task SalvarComboAsync(Combo combo);
        /// <summary>
        /// Both Usuario-based lookups may return null, so callers must handle a missing or
        /// out-of-scope combo.
        /// </summary>
        Task<Combo?> ConsultarComboAsync(Usuario usuario, int idCombo);
        Task<Combo?> BuscarComboCompletoAsync(Usuario usuario, int idCombo);
        Task<List<Combo>> BuscarTodosPorEmpresaAsync(Usuario usuario);
        Task SalvarComboItemAsync(ComboItem item);
        Task<ComboItem> BuscarComboItemAsync(Usuario usuario, int idItem);
        Task ExcluirComboItemAsync(int idItem);
        Task ExcluirComboAsync(int idCombo);
        Task<List<Combo>> BuscarAtivosPorEmpresaIdAsync(int idEmpresa);
        Task<Combo> BuscarComboCompletoPorEmpresaIdAsync(int idEmpresa, int idCombo);
        /// <summary>
        /// The caller supplies the local current time and the image base URL, so the builder
        /// depends on neither a clock nor configuration of its own.
        /// </summary>
        Task<ComboWizardViewModel> MontarWizardAsync(int idEmpresa, int idCombo, int passo, string baseUrlImagens, DateTime agoraLocal, CancellationToken ct);
    }
}
