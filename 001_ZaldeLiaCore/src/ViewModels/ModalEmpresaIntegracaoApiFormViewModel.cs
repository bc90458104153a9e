using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o formulário de integração de API (usado na partial AdicionaEditar)
/// </summary>
public class ModalEmpresaIntegracaoApiFormViewModel
{
    /// <summary>
    /// ID da empresa (para o action de upsert)
    /// </summary>
    public int IdEmpresa { get; set; }

    /// <summary>
    /// Nome da empresa (para exibição)
    /// </summary>
    public string NomeEmpresa { get; set; } = "";

    /// <summary>
    /// Entidade de integração API (nova ou existente)
    /// </summary>
    public EmpresaIntegracaoApi Integracao { get; set; } = new();

}
