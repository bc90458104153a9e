/*
 * Declares the async contract for Combo records and their ComboItem entries. Admin methods take a
 * Usuario, while storefront methods take an idEmpresa instead. Most methods return a tuple whose
 * bool and string report success and a message alongside any payload, so callers check the flag
 * before using the value. Photo methods take an IFormFile plus a webRootPath.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Combo;
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Http;

namespace ZaldeLia.Negocio.Interface
{
    public interface IComboNegocio
    {
        // Combo (cabeçalho)
        Task<(bool sucesso, string msg)> SalvarOuAtualizarAsync(Combo comboEntrada, Usuario usuario);
        Task<(Combo combo, bool sucesso, string msg)> ObterComboAsync(Usuario usuario, int idCombo);
        Task<(List<Combo> lista, bool sucesso, string msg)> BuscarTodasAsync(Usuario usuario);
        Task<(bool sucesso, string msg)> ExcluirComboAsync(Usuario usuario, int idCombo);
        /// <summary>
        /// Unlike ObterComboAsync, the combo element here is nullable, so a missing combo can come
        /// back as null together with the flag and message.
        /// </summary>
        Task<(Combo? combo, bool sucesso, string msg)> ObterComboCompletoAsync(Usuario usuario, int idCombo);

        // Item do combo
        Task<(bool sucesso, string msg)> SalvarOuAtualizarItemAsync(ComboItem itemEntrada, Usuario usuario);
        Task<(bool sucesso, string msg)> ExcluirItemAsync(Usuario usuario, int idItem);

        // Cardápio/Front
        Task<(List<Combo> lista, bool sucesso, string msg)> BuscarCombosAtivosPorEmpresaAsync(int idEmpresa);
        Task<(Combo? combo, bool sucesso, string msg)> ObterComboCompletoPorEmpresaAsync(int idEmpresa, int idCombo);

        /// <summary>
        /// Returns a Dictionary keyed by int with one status view model per key, rather than a
        /// success tuple.
        /// </summary>
        Task<Dictionary<int, ComboDisponibilidadeStatusViewModel>> ObterStatusDisponibilidadeAsync(Usuario usuario);
        Task<(ComboDisponibilidadeViewModel? vm, bool sucesso, string msg)> MontarDisponibilidadeAsync(Usuario usuario, int idCombo);
        Task<(bool sucesso, string msg)> SalvarDisponibilidadeAsync(Usuario usuario, ComboDisponibilidadeViewModel model);

        /// <summary>
        /// The caller passes the current time in UTC, and the result is a plain bool rather than a
        /// tuple.
        /// </summary>
        Task<bool> EstaDisponivelAgoraAsync(int idEmpresa, int idCombo, DateTime utcNow, CancellationToken ct = default);

        Task<(ComboWizardViewModel? model, bool ok, string msg)> MontarWizardAsync(
            int idEmpresa,
            int idCombo,
            int passo,
            string baseUrlImagens,
            DateTime agoraLocal,
            CancellationToken ct);
        Task<(bool sucesso, string mensagem)> SalvarFotoComboAsync(Usuario usuario, IFormFile fotoCombo, int idCombo, string webRootPath);
        Task<(string? url, bool ok, string msg)> ObterUrlFotoComboAsync(Usuario usuario, int idCombo);
        Task<(string? url, bool ok, string msg)> ObterUrlFotoComboGrupoAsync(Usuario usuario);
        Task<(bool sucesso, string mensagem)> SalvarImagemGrupoComboAsync(Usuario usuario, IFormFile? fotoComboGrupo, string webRootPath);
    }
}
