/*
 * Int result codes grouped by hundreds, each of the 100, 200 and 400 groups led by a generic
 * member; no code lies between 203 and 400.
 */
namespace ZaldeLia.Api.Enums
{
    public enum ResultadoStatus : int
    {
        Ok = 0,
        Criado = 1,
        Atualizado = 2,
        
        ErroGenericoAvisoInformativo = 100,
        Processando = 101,
        EmFila = 102,

        ErroGenericoNegocioValidacao = 200,
        DadosInvalidos = 201,
        LimiteExcedido = 202,
        UsuarioNaoAutorizado = 203,

        ErroGenericoTecnicoExecoes = 400,
        Timeout = 401,
        FalhaConexão = 402,

        ErroInternoInesperado = 500
    }
}
