/*
 * A login reply: a Detalhes outcome, the empresa as an int, and a token string.
 */
using ZaldeLia.Core.DTOs.API.Response;

namespace ZaldeLia.Core.DTOs.API.Response
{
    public class LoginResponse
    {
        public Detalhes Retorno { get; set; } = new();
        public int Empresa { get; set; }
        public string Token { get; set; } = "";
    }
}
