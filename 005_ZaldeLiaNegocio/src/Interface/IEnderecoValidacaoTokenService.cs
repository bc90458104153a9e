/*
 * Issues a string token from an empresa id, an address and its coordinates, and checks a token
 * against the same set of values.
 */
namespace ZaldeLia.Negocio.Interface
{
    public interface IEnderecoValidacaoTokenService
    {
        string Gerar(
            int idEmpresa,
            string? placeId,
            string? endereco,
            string? bairro,
            string? cidade,
            string? uf,
            string? cep,
            double latitude,
            double longitude);

        /// <summary>
        /// The arguments mirror those of Gerar with the token added first, and the answer is a
        /// plain bool.
        /// </summary>
        bool Validar(
            string? token,
            int idEmpresa,
            string? placeId,
            string? endereco,
            string? bairro,
            string? cidade,
            string? uf,
            string? cep,
            double latitude,
            double longitude);
    }
}
