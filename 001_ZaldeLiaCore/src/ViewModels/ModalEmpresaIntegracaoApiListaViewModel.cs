using ZaldeLia.Entidades.Empresa;



namespace ZaldeLia.Core.ViewModels;

/// <summary>
/// ViewModel para a lista de integrações de API (usado na partial Lista)
/// </summary>
public class ModalEmpresaIntegracaoApiListaViewModel
{
    /// <summary>
    /// ID da empresa (para os actions das ações na lista)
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

}
