/*
 * Holds one Mesa for the table modal, excluded from MVC model validation.
 */
using ZaldeLia.Entidades.Empresa;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;

namespace ZaldeLia.Core.ViewModels;

public class ModalMesaViewModel
{
    [ValidateNever]
    public Mesa Mesa { get; set; } = new Mesa();
}
