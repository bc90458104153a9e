/*
 * Declares a request type in this namespace that has no members.
 */
namespace ZaldeLia.Core.DTOs.RastreioAPI.Endereco
{
    public class EnderecoResolucaoRequestDTO
    {
    }
}
