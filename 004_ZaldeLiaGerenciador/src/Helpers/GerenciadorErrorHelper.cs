/*
 * Turns an HTTP status, a free-text detail and an exception chain into one communication-error
 * category, then into a Portuguese message for the operator. Classificar tests the categories in a
 * fixed order and returns on the first match. MensagemOperador calls Classificar and maps the
 * category to text. Two private helpers walk the InnerException chain: Contem looks for an
 * exception type, optionally limited to given socket error codes, and TemTexto searches the detail
 * and every message for keywords, ignoring case.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace ZaldeLia.Gerenciador.Helpers
{
    public static class GerenciadorErrorHelper
    {
        /// <summary>
        /// Order decides the result: 401/403 and 5xx win over any text or exception, then
        /// certificate, timeout, refused and DNS evidence are checked, and only then does status 0
        /// mean SemInternet. Example: status 0 with an inner SocketException of code
        /// ConnectionRefused gives ConexaoRecusada, while status 0 with nothing else gives
        /// SemInternet.
        /// </summary>
        public static TipoErroComunicacao Classificar(
            HttpStatusCode statusCode = 0,
            string? detalhe = null,
            Exception? exception = null)
        {
            if (statusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
                return TipoErroComunicacao.Autenticacao;

            if ((int)statusCode >= 500 && (int)statusCode <= 599)
                return TipoErroComunicacao.Servidor;

            // Keywords match as substrings anywhere in the combined text, and this rule runs
            // before the timeout rule, so a message that mentions both "ssl" and "timed out" is
            // classified as Certificado.
            if (TemTexto(detalhe, exception, "certificate", "certificado", "tls", "ssl", "trust relationship")
                || Contem<AuthenticationException>(exception))
            {
                return TipoErroComunicacao.Certificado;
            }

            // The type tests here look only at the outermost exception, unlike Contem, which
            // searches the inner chain; the keyword test still covers inner messages.
            if (exception is TaskCanceledException
                || exception is TimeoutException
                || TemTexto(detalhe, exception, "timeout", "timed out", "tempo limite"))
            {
                return TipoErroComunicacao.Timeout;
            }

            if (Contem<SocketException>(exception, SocketError.ConnectionRefused)
                || TemTexto(detalhe, exception, "connection refused", "conexão recusada"))
            {
                return TipoErroComunicacao.ConexaoRecusada;
            }

            // HostUnreachable is grouped with the name-resolution codes, so an unreachable host is
            // reported as Dns.
            if (Contem<SocketException>(
                    exception,
                    SocketError.HostNotFound,
                    SocketError.NoData,
                    SocketError.HostUnreachable)
                || TemTexto(detalhe, exception, "no such host", "host não conhecido", "name resolution", "dns", "unknown host"))
            {
                return TipoErroComunicacao.Dns;
            }

            if ((int)statusCode == 0)
                return TipoErroComunicacao.SemInternet;

            // A 4xx other than 401/403 lands here; a status outside 0, 4xx and 5xx, such as 302,
            // falls through to Desconhecido.
            if ((int)statusCode >= 400 && (int)statusCode <= 499)
                return TipoErroComunicacao.ApiIndisponivel;

            return TipoErroComunicacao.Desconhecido;
        }

        public static string MensagemOperador(
            HttpStatusCode statusCode = 0,
            string? detalhe = null,
            Exception? exception = null)
        {
            var tipo = Classificar(statusCode, detalhe, exception);

            // Dns, SemInternet and Desconhecido have no branch of their own, so all three show the
            // no-internet text through the discard arm.
            return tipo switch
            {
                TipoErroComunicacao.Autenticacao =>
                    "Falha de autenticação\n\n" +
                    "Não foi possível autenticar o ZaldeLia neste momento.\n" +
                    "Uma nova tentativa será realizada automaticamente.",

                TipoErroComunicacao.Certificado =>
                    "Erro de segurança na conexão\n\n" +
                    "Não foi possível estabelecer uma conexão segura com o servidor do ZaldeLia.\n" +
                    "Entre em contato com o suporte caso o problema continue.",

                TipoErroComunicacao.Timeout =>
                    "Conexão instável\n\n" +
                    "O servidor do ZaldeLia demorou mais que o esperado para responder.\n" +
                    "O sistema continuará tentando automaticamente.",

                TipoErroComunicacao.ConexaoRecusada =>
                    "Servidor do ZaldeLia indisponível\n\n" +
                    "A conexão com o servidor foi recusada.\n" +
                    "O sistema continuará tentando novamente.",

                TipoErroComunicacao.Servidor =>
                    "Servidor temporariamente indisponível\n\n" +
                    "O ZaldeLia está temporariamente indisponível.\n" +
                    "O sistema continuará tentando automaticamente.",

                TipoErroComunicacao.ApiIndisponivel =>
                    "API do ZaldeLia indisponível\n\n" +
                    "Não foi possível acessar o servidor do ZaldeLia.\n" +
                    "O sistema continuará tentando reconectar automaticamente.",

                _ =>
                    "Sem conexão com a internet\n\n" +
                    "Não foi possível acessar o ZaldeLia.\n" +
                    "Verifique a conexão com a internet.\n" +
                    "O sistema continuará tentando automaticamente."
            };
        }

        /// <summary>
        /// Returns at the first exception of type T, outermost first. For a SocketException the
        /// code must be in socketErrors, and an empty list accepts any code; for other types the
        /// codes are ignored. If the first SocketException in the chain has a non-listed code,
        /// deeper ones are never checked and the result is false.
        /// </summary>
        private static bool Contem<T>(Exception? exception, params SocketError[] socketErrors)
            where T : Exception
        {
            var atual = exception;
            while (atual is not null)
            {
                if (atual is T ex)
                {
                    return ex is not SocketException socketException
                           || socketErrors.Length == 0
                           || Array.IndexOf(socketErrors, socketException.SocketErrorCode) >= 0;
                }

                atual = atual.InnerException;
            }

            return false;
        }

        private static bool TemTexto(
            string? detalhe,
            Exception? exception,
            params string[] termos)
        {
            // A null detail starts the text as empty, and each message in the chain is appended
            // after a space, so one keyword match anywhere in the chain is enough.
            string atual = detalhe ?? "";
            var ex = exception;
            while (ex is not null)
            {
                atual += " " + ex.Message;
                ex = ex.InnerException;
            }

            foreach (var termo in termos)
            {
                if (atual.Contains(termo, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Priority between categories comes from the order of checks in Classificar, not from this
    /// declaration order; default(TipoErroComunicacao) is SemInternet.
    /// </summary>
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
}
