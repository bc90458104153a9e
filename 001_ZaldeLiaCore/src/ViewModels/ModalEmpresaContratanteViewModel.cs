using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o modal de cadastro/edição de empresa contratante
/// </summary>
public class ModalEmpresaContratanteViewModel
{
    /// <summary>
    /// Entidade de empresa (nova ou existente)
    /// </summary>
    public EmpresaContratante Empresa { get; set; } = new();
}
