using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para o modal de integrações API de uma empresa
/// </summary>
public class ModalEmpresaIntegracaoApiViewModel
{
    /// <summary>
    /// ID da empresa
    /// </summary>
    public int IdEmpresa { get; set; }

    /// <summary>
    /// Nome da empresa (para exibição)
    /// </summary>
    public string NomeEmpresa { get; set; } = "";

    /// <summary>
    /// Lista de integrações da empresa
    /// </summary>
    public List<EmpresaIntegracaoApi> Integracoes { get; set; } = new();

    /// <summary>
    /// Entidade de integração (nova ou existente para edição)
    /// </summary>
    public EmpresaIntegracaoApi Integracao { get; set; } = new();
}
