/*
 * Sorts a communication failure into a TipoErroComunicacao from an HTTP status, an optional text
 * detail and an exception with its InnerException chain, then maps that category to a Portuguese
 * message for the operator. Classificar runs its tests in a fixed order and returns at the first
 * match, so earlier categories win when several apply. One private helper walks the exception
 * chain for an exception type and, for sockets, an error code; the other searches the detail plus
 * every chained message for case-insensitive keywords.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace ZaldeLia.Gerenciador.Helpers;

public static class GerenciadorErrorHelper
{
    /// <summary>
    /// Example: status 0 with a SocketException of HostNotFound reaches the DNS test and returns
    /// Dns, status 0 with nothing else returns SemInternet, and a 404 whose detail mentions timeout
    /// returns Timeout before the 4xx test is reached.
    /// </summary>
    public static TipoErroComunicacao Classificar(HttpStatusCode statusCode = 0, string? detalhe = null, Exception? exception = null)
    {
        if (statusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
            return TipoErroComunicacao.Autenticacao;

        var codigo = (int)statusCode;
        if (codigo is >= 500 and <= 599)
            return TipoErroComunicacao.Servidor;

        if (TemTexto(detalhe, exception, "certificate", "certificado", "tls", "ssl", "trust relationship") ||
            ContemTipo<AuthenticationException>(exception))
            return TipoErroComunicacao.Certificado;

        // TaskCanceledException and TimeoutException are tested only on the outer exception, so an
        // inner timeout counts only through its message text.
        if (exception is TaskCanceledException or TimeoutException ||
            TemTexto(detalhe, exception, "timeout", "timed out", "tempo limite"))
            return TipoErroComunicacao.Timeout;

        if (ContemTipo<SocketException>(exception, SocketError.ConnectionRefused) ||
            TemTexto(detalhe, exception, "connection refused", "conexão recusada"))
            return TipoErroComunicacao.ConexaoRecusada;

        if (ContemTipo<SocketException>(exception, SocketError.HostNotFound, SocketError.NoData, SocketError.HostUnreachable) ||
            TemTexto(detalhe, exception, "no such host", "host não conhecido", "name resolution", "dns", "unknown host"))
            return TipoErroComunicacao.Dns;

        // Status 0 is the parameter default, so a call with no status and no recognised exception
        // or text ends here.
        if (statusCode == 0)
            return TipoErroComunicacao.SemInternet;

        if (codigo is >= 400 and <= 499)
            return TipoErroComunicacao.ApiIndisponivel;

        return TipoErroComunicacao.Desconhecido;
    }

    /// <summary>
    /// Dns, SemInternet and Desconhecido have no case of their own and share the default
    /// no-internet text.
    /// </summary>
    public static string MensagemOperador(HttpStatusCode statusCode = 0, string? detalhe = null, Exception? exception = null) =>
        Classificar(statusCode, detalhe, exception) switch
        {
            TipoErroComunicacao.Autenticacao => "Falha de autenticação\n\nNão foi possível autenticar o ZaldeLia neste momento.\nUma nova tentativa será realizada automaticamente.",
            TipoErroComunicacao.Certificado => "Erro de segurança na conexão\n\nNão foi possível estabelecer uma conexão segura com o servidor do ZaldeLia.\nEntre em contato com o suporte caso o problema continue.",
            TipoErroComunicacao.Timeout => "Conexão instável\n\nO servidor do ZaldeLia demorou mais que o esperado para responder.\nO sistema continuará tentando automaticamente.",
            TipoErroComunicacao.ConexaoRecusada => "Servidor do ZaldeLia indisponível\n\nA conexão com o servidor foi recusada.\nO sistema continuará tentando novamente.",
            TipoErroComunicacao.Servidor => "Servidor temporariamente indisponível\n\nO ZaldeLia está temporariamente indisponível.\nO sistema continuará tentando automaticamente.",
            TipoErroComunicacao.ApiIndisponivel => "API do ZaldeLia indisponível\n\nNão foi possível acessar o servidor do ZaldeLia.\nO sistema continuará tentando reconectar automaticamente.",
            _ => "Sem conexão com a internet\n\nNão foi possível acessar o ZaldeLia.\nVerifique a conexão com a internet.\nO sistema continuará tentando automaticamente.",
        };

    private static bool ContemTipo<T>(Exception? exception, params SocketError[] socketErrors) where T : Exception
    {
        for (var atual = exception; atual is not null; atual = atual.InnerException)
        {
            // Stops at the first exception of type T; for a SocketException with codes given, only
            // that first one's code decides, and deeper SocketExceptions are not examined.
            if (atual is T tipado)
                return atual is not SocketException socket || socketErrors.Length == 0 || Array.IndexOf(socketErrors, socket.SocketErrorCode) >= 0;
        }

        return false;
    }

    private static bool TemTexto(string? detalhe, Exception? exception, params string[] termos)
    {
        // A null detail becomes empty so the messages can be appended, and the keyword search then
        // spans the detail and all messages joined by spaces.
        var texto = detalhe ?? "";
        for (var atual = exception; atual is not null; atual = atual.InnerException)
            texto += " " + atual.Message;
        return termos.Any(termo => texto.Contains(termo, StringComparison.OrdinalIgnoreCase));
    }
}
