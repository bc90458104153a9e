/*
 * Failure categories returned by GerenciadorErrorHelper.Classificar and mapped to operator
 * messages.
 */
namespace ZaldeLia.Gerenciador.Helpers;

public enum TipoErroComunicacao
{
    SemInternet,
    ApiIndisponivel,
    Dns,
    Certificado,
    Timeout,
    Autenticacao,
    ConexaoRecusada,
    Servidor,
    Desconhecido
}
