/*
 * Imports a JSON string for a named tipoImportacao and exports by tipo into a nullable
 * ImportacaoCadastroDTO, both for one Usuario.
 */
using ZaldeLia.Core.DTOs;
using ZaldeLia.Entidades.Empresa;
using System.Threading.Tasks;

namespace ZaldeLia.Negocio.Interface
{
    public interface IJsonCadastroAppService
    {
        Task<(bool sucesso, string msg)> ImportarAsync(string json, string tipoImportacao, Usuario usuario);
        Task<(bool sucesso, string msg, ImportacaoCadastroDTO? dados)> ExportarAsync(string tipo, Usuario usuario);
    }
}
