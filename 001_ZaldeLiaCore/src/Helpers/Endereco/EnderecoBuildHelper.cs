/*
 * Turns a contracting company's address or an order's customer address into the same
 * AddressRequestDTO. Both builders default the country to BR and strip hyphens from the ZIP code,
 * so "62570-000" becomes "62570000". They return null when a required flat field is missing, so
 * callers must handle null.
 */
using ZaldeLia.Core.DTOs.Rastreio;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Core.Helpers.Endereco
{
    public static class EnderecoBuildHelper
    {
        /// <summary>
        /// A non-null EnderecoCache wins and is copied without any required-field check, so its
        /// blank fields pass through unchanged; only the flat-field path below can return null.
        /// </summary>
        public static AddressRequestDTO? FromEmpresa(EmpresaContratante emp)
        {
            // Se empresa já tem cache estruturado, use ele primeiro
            if (emp.EnderecoCache != null)
            {
                return new AddressRequestDTO
                {
                    Country = emp.EnderecoCache.Country ?? "BR",
                    State = emp.EnderecoCache.State,
                    City = emp.EnderecoCache.City,
                    District = emp.EnderecoCache.District,
                    Street = emp.EnderecoCache.Street,
                    Number = emp.EnderecoCache.Number,
                    ZipCode = (emp.EnderecoCache.ZipCode ?? "").Replace("-", "")
                };
            }

            // Fallback para campos planos (compatibilidade)
            if (string.IsNullOrWhiteSpace(emp.Uf) || string.IsNullOrWhiteSpace(emp.Cidade) ||
                string.IsNullOrWhiteSpace(emp.Bairro) || string.IsNullOrWhiteSpace(emp.Endereco))
                return null;

            // Uf, Cidade, Bairro and Endereco are required, while Numero and Cep are optional; a
            // null Cep becomes an empty ZipCode.
            return new AddressRequestDTO
            {
                Country = "BR",
                State = emp.Uf,
                City = emp.Cidade,
                District = emp.Bairro,
                Street = emp.Endereco,
                Number = emp.Numero,
                ZipCode = (emp.Cep ?? "").Replace("-", "")
            };
        }

        public static AddressRequestDTO? FromCliente(EnderecoPedidoDTO cli)
        {
            // Same rule as the company fallback: Estado, Cidade, Bairro and Rua must be non-blank,
            // while Numero and CEP may be missing.
            if (string.IsNullOrWhiteSpace(cli.Estado) || string.IsNullOrWhiteSpace(cli.Cidade) ||
                string.IsNullOrWhiteSpace(cli.Bairro) || string.IsNullOrWhiteSpace(cli.Rua))
                return null;

            return new AddressRequestDTO
            {
                Country = "BR",
                State = cli.Estado,
                City = cli.Cidade,
                District = cli.Bairro,
                Street = cli.Rua,
                Number = cli.Numero,
                ZipCode = (cli.CEP ?? "").Replace("-", "")
            };
        }
    }
}
