/*
 * Ids, name and current image URL shown by the combo photo modal.
 */
namespace ZaldeLia.Core.ViewModels;

public class ModalFotoComboViewModel
{
    public int IdEmpresa { get; set; }
    public int IdCombo { get; set; }
    public string? NomeCombo { get; set; }
    public string? ImagemAtualUrl { get; set; }
}
