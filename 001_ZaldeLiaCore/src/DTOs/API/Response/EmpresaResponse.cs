/*
 * An empresa record as read from the API: identity, CNPJ, address parts and a time zone id, with
 * every field optional except Id.
 */
namespace ZaldeLia.Core.DTOs.API.Response;

public sealed class EmpresaResponse
{
    public int Id { get; set; }
    public string? NomeFantasia { get; set; }
    public string? Cnpj { get; set; }
    public string? Endereco { get; set; }
    public string? Numero { get; set; }
    public string? Bairro { get; set; }
    public string? Cidade { get; set; }
    public string? Uf { get; set; }
    public string? TimeZoneId { get; set; }
}
