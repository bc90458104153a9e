/*
 * Modal model for editing a Combo, with a fixed price-type select list.
 */
using ZaldeLia.Entidades.Combo;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace ZaldeLia.Core.ViewModels;

public class ModalComboViewModel
{
    public Combo Combo { get; set; } = new Combo();
    /// <summary>
    /// Values are the enum members' int values as text, so the selection posts back as a number.
    /// </summary>
    public List<SelectListItem> TipoValorOptions { get; set; } = new()
    {
        new SelectListItem("Preço fixo do combo", ((int)TipoValorCombo.PrecoFixo).ToString()),
        new SelectListItem("Dinâmico (soma dos itens)", ((int)TipoValorCombo.Dinamico).ToString())
    };
}
