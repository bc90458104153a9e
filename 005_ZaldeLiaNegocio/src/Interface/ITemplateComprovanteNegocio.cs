using ZaldeLia.Core.DTOs.API;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Negocio.Interface
{
    public interface ITemplateComprovanteNegocio
    {
        Task<(List<EmpresaTemplateComprovante> data, bool ok, string msg)> BuscarTodosAsync(Usuario usuarioLogado);
        Task<(EmpresaTemplateComprovante? item, bool ok, string msg)> ObterAsync(Usuario usuarioLogado, int id);
        Task<(bool ok, string msg)> SalvarOuAtualizarAsync(EmpresaTemplateComprovante obj, Usuario usuarioLogado);
        Task<(bool ok, string msg)> ExcluirAsync(Usuario usuarioLogado, int id);

        /// <summary>
        /// Retorna o template ativo da empresa.
        /// Se não existir, retorna o fallback global (IdEmpresa = 0).
        /// </summary>
        Task<(EmpresaTemplateComprovanteDTO? item, bool ok, string msg)> ObterAtivoOuFallbackAsync(int idEmpresa);

        /// <summary>
        /// Retorna o template ativo da empresa + bobina informada.
        /// Se não existir, retorna o template ativo geral da empresa.
        /// Se não existir, retorna o fallback global.
        /// </summary>
        Task<(EmpresaTemplateComprovanteDTO? item, bool ok, string msg)> ObterAtivoOuFallbackAsync(int idEmpresa, int larguraBobinaMm);

        /// <summary>
        /// Retorna um template específico da empresa para uma bobina exata.
        /// </summary>
        Task<(EmpresaTemplateComprovanteDTO? item, bool ok, string msg)> BuscarPorEmpresaBobinaAsync(int idEmpresa, int larguraMm);
    }
}
