/*
 * Has a single async method that resolves a ResultadoEnderecoEmpresa from the usuario, the current
 * EmpresaContratante and a customization view model.
 */
using ZaldeLia.Core.ViewModels;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface;

public interface IEmpresaEnderecoService
{
    Task<ResultadoEnderecoEmpresa> ResolverAsync(
        Usuario usuario,
        EmpresaContratante empresaAtual,
        InterfaceCustomizacaoViewModel model,
        CancellationToken ct);
}
