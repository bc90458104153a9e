/*
 * Produces a string fingerprint from an empresa id, an optional cache id and the nullable address
 * parts, asynchronously.
 */
namespace ZaldeLia.Negocio.Interface
{
    public interface IEnderecoFingerprintService
    {
        Task<string> GerarAsync(
            int idEmpresa,
            long? enderecoCacheId,
            string? cep,
            string? endereco,
            string? numero,
            string? bairro,
            string? cidade,
            string? uf,
            CancellationToken ct);
    }
}
