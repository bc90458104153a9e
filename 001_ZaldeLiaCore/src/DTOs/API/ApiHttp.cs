/*
 * Wraps one HttpClient to call a JSON API relative to a normalized base URL. Callers first log in
 * with LoginBasicAsync, or call SetBearer, and may set company, cashier and automation headers,
 * which then stay on the client for all later requests. Each verb method builds a request factory
 * and hands it to EnviarAsync, which runs it up to twice. EnviarAsync attaches either the bearer
 * token or the automation key, and refreshes the token through AuthenticationRefreshHandler when
 * it is missing, close to expiry or rejected with 401. ProcessarRespostaAsync then maps the status
 * and deserializes the body, and the verb methods turn exceptions into failed results.
 */
using ZaldeLia.Core.DTOs.API.Response;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace ZaldeLia.Core.DTOs.API
{
    public sealed class ApiHttp : IDisposable
    {
        /// <summary>
        /// Created in the constructor and released by Dispose. Its default headers are shared by
        /// every request this instance sends, so the Set...Header methods affect all later calls.
        /// </summary>
        private readonly HttpClient _http;
        /// <summary>
        /// Stored already stripped of a "Bearer " prefix and of line breaks and tabs.
        /// AplicarBearerToken adds it to each request, so it is not kept in the client's default
        /// headers, and EnviarAsync reads it to decide whether to refresh.
        /// </summary>
        public string Jwt { get; private set; }
        public ApiClientOptions Options { get; }

        /// <summary>
        /// Called with the token that failed, or null when none is set, plus a flag that is true
        /// only for the early refresh before expiry. EnviarAsync rereads Jwt after it returns, so a
        /// handler that reports success must have updated Jwt through SetBearer or LoginBasicAsync.
        /// </summary>
        public Func<string, bool, CancellationToken, Task<bool>> AuthenticationRefreshHandler { get; set; }

        public ApiHttp(ApiClientOptions options)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
            if (string.IsNullOrWhiteSpace(options.BaseUrl))
                throw new ArgumentException("BaseUrl inválida.", nameof(options));

            var baseUri = NormalizeBaseUrl(options.BaseUrl);

            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            if (options.IgnoreServerCertificate)
            {
                handler.ServerCertificateCustomValidationCallback =
                    (_, _, _, _) => true;
            }

            // A zero or negative TimeoutSeconds falls back to 30 seconds, and the limit applies to
            // each send separately, retries included.
            _http = new HttpClient(handler)
            {
                BaseAddress = baseUri,
                Timeout = TimeSpan.FromSeconds(options.TimeoutSeconds <= 0 ? 30 : options.TimeoutSeconds)
            };

            // Accept is cleared before JSON is added, so the client advertises only
            // application/json.
            _http.DefaultRequestHeaders.Accept.Clear();
            _http.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public void SetBearer(string jwt)
        {
            Jwt = NormalizarBearerToken(jwt);
        }

        public void SetEmpresaIdHeader(int idEmpresa)
        {
            // Removing first makes repeated calls replace the value instead of adding a second
            // header value; an id of zero or less only clears it.
            _http.DefaultRequestHeaders.Remove("X-Empresa-Id");

            if (idEmpresa > 0)
                _http.DefaultRequestHeaders.Add("X-Empresa-Id", idEmpresa.ToString());
        }

        public void SetCaixaIdHeader(string caixaId)
        {
            // Same replace-or-clear pattern: a null or blank id removes the header, otherwise the
            // trimmed value is set.
            _http.DefaultRequestHeaders.Remove("X-Caixa-Id");

            if (!string.IsNullOrWhiteSpace(caixaId))
                _http.DefaultRequestHeaders.Add("X-Caixa-Id", caixaId.Trim());
        }

        public void SetAutomationInstanceIdHeader(string instanceId)
        {
            // The id header goes out on every later request, including those authenticated by
            // bearer token rather than by the automation key.
            _http.DefaultRequestHeaders.Remove("X-ZaldeLia-Automation-Id");
            if (!string.IsNullOrWhiteSpace(instanceId)) _http.DefaultRequestHeaders.Add("X-ZaldeLia-Automation-Id", instanceId.Trim());
        }

        public async Task<ApiResult<LoginResponse>> LoginBasicAsync(string user, string pass, CancellationToken ct = default)
        {
            var result = new ApiResult<LoginResponse>();

            // Basic credentials are the Base64 of the UTF-8 text "user:pass".
            var raw = Convert.ToBase64String(
                Encoding.UTF8.GetBytes($"{user}:{pass}"));

            // Login calls SendAsync directly rather than EnviarAsync, so no refresh handler runs
            // and no bearer or automation key header is attached; the default company, cashier and
            // automation id headers still go out.
            using var req = new HttpRequestMessage(
                HttpMethod.Post,
                NormalizePath("login"));

            req.Headers.Authorization =
                new AuthenticationHeaderValue("Basic", raw);

            try
            {
                using var resp = await _http.SendAsync(req, ct).ConfigureAwait(false);

                // The body is read before the status checks so that every failure below carries
                // the server's text.
                result.StatusCode = resp.StatusCode;
                result.RawBody = await resp.Content.ReadAsStringAsync(ct).ConfigureAwait(false);

                if (resp.StatusCode == HttpStatusCode.Unauthorized)
                    return ApiResult<LoginResponse>.Fail("Usuário ou senha inválidos.", result.StatusCode, result.RawBody);

                if (resp.StatusCode == HttpStatusCode.Forbidden)
                    return ApiResult<LoginResponse>.Fail("Usuário sem permissão para autenticar.", result.StatusCode, result.RawBody);

                if (!resp.IsSuccessStatusCode)
                    return ApiResult<LoginResponse>.Fail(
                       $"HTTP {(int)resp.StatusCode} - {resp.ReasonPhrase}{(string.IsNullOrWhiteSpace(result.RawBody) ? string.Empty : "\n" + result.RawBody)}",
                       result.StatusCode,
                       result.RawBody);

                LoginResponse login;
                try
                {
                    login = JsonSerializer.Deserialize<LoginResponse>(result.RawBody, ApiResult<LoginResponse>.JsonOpts);
                }
                catch (Exception ex)
                {
                    return ApiResult<LoginResponse>.Fail(
                       $"Erro ao desserializar login: {ex.Message}",
                       result.StatusCode,
                       result.RawBody);
                }

                // Login succeeds only when the body parses, Retorno.Status is 0 and Token is
                // non-blank. A missing Retorno makes Status null, which is not 0, so that fails
                // too, and the server's message is preferred as the error text.
                if (login is null || login.Retorno?.Status != 0 || string.IsNullOrWhiteSpace(login.Token))
                    return ApiResult<LoginResponse>.Fail(
                        login?.Retorno?.Message ?? "Falha ao autenticar.",
                        result.StatusCode,
                        result.RawBody);

                // Storing the token here is what lets later calls with requerAutenticacao attach
                // it.
                SetBearer(login.Token);

                return ApiResult<LoginResponse>.Ok(login, result.StatusCode, result.RawBody);
            }
            catch (HttpRequestException)
            {
                // Network errors and cancellations are rethrown to the caller here, whereas the
                // verb methods turn them into failed results.
                throw;
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception yields a failed result with status 0, no body, and the full
                // exception text, stack trace included, as Error.
                result.Success = false;
                result.Error = ex.ToString();
                result.RawBody = null;
                result.StatusCode = 0;
                return result;
            }
        }

        public async Task<ApiResult<T>> GetAsync<T>(
            string path,
            CancellationToken ct = default,
            bool requerAutenticacao = true,
            bool preferirAutomationKey = false)
        {
            // Decided once per call, so a retry uses the same header. When the key is used, token
            // refresh is turned off by passing requerAutenticacao && !porChave.
            var porChave = UsarAutomationKey(preferirAutomationKey);
            try
            {
                // A factory is passed instead of a request because EnviarAsync may need a fresh
                // HttpRequestMessage for its retry, and a message that was already sent cannot be
                // sent again.
                return await EnviarAsync<T>(
                    () => CriarRequest(HttpMethod.Get, path, requerAutenticacao, out _, porChave),
                    "GET",
                    requerAutenticacao && !porChave,
                    ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<T>(ex);
            }
        }

        public async Task<ApiResult<TOut>> PostAsync<TIn, TOut>(
            string path,
            TIn payload,
            CancellationToken ct = default,
            bool requerAutenticacao = true,
            bool preferirAutomationKey = false)
        {
            string json;
            var porChave = UsarAutomationKey(preferirAutomationKey);

            try
            {
                // The payload is serialized once, outside the factory, so a retry sends the same
                // JSON. Serialization errors land in the catch below.
                json = JsonSerializer.Serialize(payload, ApiResult<TOut>.JsonOpts);

                return await EnviarAsync<TOut>(() =>
                {
                    var req = CriarRequest(HttpMethod.Post, path, requerAutenticacao, out _, porChave);
                    // A null request means no bearer token was available; it is passed on so that
                    // EnviarAsync reports the missing token.
                    if (req is null) return null;

                    req.Content = new StringContent(
                        json,
                        Encoding.UTF8,
                        "application/json");

                    return req;
                }, "POST", requerAutenticacao && !porChave, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<TOut>(ex);
            }
        }

        public async Task<ApiResult<TOut>> PostNoBodyAsync<TOut>(
            string path,
            CancellationToken ct = default,
            bool requerAutenticacao = true,
            bool preferirAutomationKey = false)
        {
            var porChave = UsarAutomationKey(preferirAutomationKey);
            try
            {
                // The request carries no content at all, not an empty JSON object.
                return await EnviarAsync<TOut>(
                    () => CriarRequest(HttpMethod.Post, path, requerAutenticacao, out _, porChave),
                    "POST",
                    requerAutenticacao && !porChave,
                    ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<TOut>(ex);
            }
        }

        /// <summary>
        /// PUT, PATCH and DELETE offer no automation key option, so they always use the bearer
        /// token when requerAutenticacao is true.
        /// </summary>
        public async Task<ApiResult<TOut>> PutAsync<TIn, TOut>(
            string path,
            TIn payload,
            CancellationToken ct = default,
            bool requerAutenticacao = true)
        {
            string json;

            try
            {
                json = JsonSerializer.Serialize(payload, ApiResult<TOut>.JsonOpts);

                return await EnviarAsync<TOut>(() =>
                {
                    var req = CriarRequest(HttpMethod.Put, path, requerAutenticacao, out _);
                    if (req is null) return null;

                    req.Content = new StringContent(
                        json,
                        Encoding.UTF8,
                        "application/json");

                    return req;
                }, "PUT", requerAutenticacao, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<TOut>(ex);
            }
        }

        public Task<ApiResult<TOut>> PatchAsync<TIn, TOut>(
            string path,
            TIn payload,
            CancellationToken ct = default,
            bool requerAutenticacao = true)
        {
            // PATCH goes through EnviarComPayloadAsync, which performs the same steps PutAsync
            // writes out inline.
            return EnviarComPayloadAsync<TIn, TOut>(HttpMethod.Patch, "PATCH", path, payload, ct, requerAutenticacao);
        }

        public async Task<ApiResult<TOut>> DeleteAsync<TOut>(
            string path,
            CancellationToken ct = default,
            bool requerAutenticacao = true)
        {
            try
            {
                return await EnviarAsync<TOut>(
                    () => CriarRequest(HttpMethod.Delete, path, requerAutenticacao, out _),
                    "DELETE",
                    requerAutenticacao,
                    ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<TOut>(ex);
            }
        }

        /// <summary>
        /// Shared body flow: serialize once, build a new request with JSON content for each
        /// attempt, and map exceptions to failed results.
        /// </summary>
        private async Task<ApiResult<TOut>> EnviarComPayloadAsync<TIn, TOut>(
            HttpMethod method,
            string nomeMetodo,
            string path,
            TIn payload,
            CancellationToken ct,
            bool requerAutenticacao)
        {
            try
            {
                var json = JsonSerializer.Serialize(payload, ApiResult<TOut>.JsonOpts);

                return await EnviarAsync<TOut>(() =>
                {
                    var req = CriarRequest(method, path, requerAutenticacao, out _);
                    if (req is null) return null;

                    req.Content = new StringContent(
                        json,
                        Encoding.UTF8,
                        "application/json");

                    return req;
                }, nomeMetodo, requerAutenticacao, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return FalhaDeExcecao<TOut>(ex);
            }
        }

        public void Dispose()
        {
            // Disposing the client also disposes the handler created in the constructor, and the
            // instance cannot send afterwards.
            _http.Dispose();
        }

        private static Uri NormalizeBaseUrl(string baseUrl)
        {
            var url = baseUrl.Trim();

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                url = "https://" + url;
            }

            if (!url.EndsWith("/"))
                url += "/";

            return new Uri(url, UriKind.Absolute);
        }

        /// <summary>
        /// A call that prefers the automation key uses it in place of the user token whenever
        /// Options.AutomationKey is set; otherwise it goes with the bearer token.
        /// </summary>
        private bool UsarAutomationKey(bool preferirAutomationKey)
            => preferirAutomationKey && !string.IsNullOrWhiteSpace(Options.AutomationKey);

        /// <summary>
        /// Returns null, after disposing the request, only when a bearer token is required but Jwt
        /// is blank. An automation key request never fails here, and a request with
        /// requerAutenticacao false gets no auth header.
        /// </summary>
        private HttpRequestMessage CriarRequest(
            HttpMethod method,
            string path,
            bool requerAutenticacao,
            out string erroToken,
            bool porChave = false)
        {
            erroToken = string.Empty;

            var req = new HttpRequestMessage(method, NormalizePath(path));

            // The key takes precedence: a request using it gets no Authorization header even when
            // a token is set.
            if (porChave)
                req.Headers.Add("X-ZaldeLia-Automation-Key", Options.AutomationKey.Trim());
            else if (requerAutenticacao && !AplicarBearerToken(req, out erroToken))
            {
                req.Dispose();
                return null;
            }

            return req;
        }

        private async Task<ApiResult<T>> EnviarAsync<T>(
            Func<HttpRequestMessage> factory,
            string metodo,
            bool requerAutenticacao,
            CancellationToken ct)
        {
            // Tracks the early refresh so it runs at most once per call, even across the retry.
            bool renovacaoPreventivaTentada = false;
            // At most two sends: the first, and one retry after a 401 the handler reports as
            // recovered.
            for (int tentativa = 0; tentativa < 2; tentativa++)
            {
                // With no token at all, the handler is asked to obtain one first; if it reports
                // failure, the call stops with a 401 result without contacting the server. Without
                // a handler, the factory later returns null and the call fails as token not found.
                if (requerAutenticacao && string.IsNullOrWhiteSpace(Jwt) && AuthenticationRefreshHandler is not null &&
                    !await AuthenticationRefreshHandler(null, false, ct).ConfigureAwait(false))
                    return ApiResult<T>.Fail("Não foi possível autenticar na API.", HttpStatusCode.Unauthorized);
                // Example: with exp at 12:00 UTC, any call from 11:50 on triggers one refresh with
                // the current token and the flag set to true. The handler's answer is ignored, and
                // the call proceeds with whatever Jwt holds afterwards.
                if (!renovacaoPreventivaTentada && requerAutenticacao && AuthenticationRefreshHandler is not null && TokenNearExpiry(Jwt))
                {
                    renovacaoPreventivaTentada = true;
                    await AuthenticationRefreshHandler(Jwt, true, ct).ConfigureAwait(false);
                }
                using var req = factory();
                // The status stays at its default of 0 because nothing was sent.
                if (req is null) return ApiResult<T>.Fail("Token de autenticação não encontrado.", default);
                // Captured before sending, so the 401 handler is told which token the server
                // rejected even if Jwt changed meanwhile.
                var tokenUsado = Jwt;
                // The using declarations dispose request and response at the end of each loop
                // pass, before any retry.
                using var resp = await _http.SendAsync(req, ct).ConfigureAwait(false);
                var resultado = await ProcessarRespostaAsync<T>(resp, metodo, ct).ConfigureAwait(false);
                // Only the first attempt may refresh on 401; a 401 on the retry is returned as
                // ProcessarRespostaAsync built it.
                if (tentativa == 0 && requerAutenticacao && resultado.StatusCode == HttpStatusCode.Unauthorized &&
                    AuthenticationRefreshHandler is not null)
                {
                    // On a successful refresh the loop continues, and the factory builds a new
                    // request that carries the updated Jwt.
                    if (await AuthenticationRefreshHandler(tokenUsado, false, ct).ConfigureAwait(false)) continue;
                    return ApiResult<T>.Fail("Sessão expirada\n\nNão foi possível renovar seu acesso automaticamente.\nFaça login novamente.", resultado.StatusCode, resultado.RawBody);
                }
                return resultado;
            }
            return ApiResult<T>.Fail("Sessão expirada\n\nNão foi possível renovar seu acesso automaticamente.\nFaça login novamente.", HttpStatusCode.Unauthorized);
        }

        /// <summary>
        /// Decodes only the payload segment of the JWT to read its exp claim. A malformed token, a
        /// missing exp or any decode error gives false, so no early refresh happens.
        /// </summary>
        private static bool TokenNearExpiry(string token)
        {
            try
            {
                var partes = NormalizarBearerToken(token).Split('.');
                if (partes.Length < 2) return false;
                // The payload is Base64url encoded; mapping '-' and '_' back and then padding lets
                // Convert.FromBase64String read it.
                var body = partes[1].Replace('-', '+').Replace('_', '/');
                var json = Encoding.UTF8.GetString(Convert.FromBase64String(PadBase64(body)));
                var exp = JsonNode.Parse(json)?["exp"]?.GetValue<long>();
                return exp.HasValue && DateTimeOffset.UtcNow >= DateTimeOffset.FromUnixTimeSeconds(exp.Value).Subtract(TimeSpan.FromMinutes(10));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pads to a multiple of four: a length of 10 gets (4 − 2) % 4 = 2 '=' characters, and a
        /// length of 12 gets none.
        /// </summary>
        private static string PadBase64(string value) => value.PadRight(value.Length + ((4 - value.Length % 4) % 4), '=');

        private bool AplicarBearerToken(HttpRequestMessage request, out string erro)
        {
            erro = string.Empty;

            var token = NormalizarBearerToken(Jwt);

            if (string.IsNullOrWhiteSpace(token))
            {
                erro = "Token de autenticação não encontrado.";
                return false;
            }

            request.Headers.Authorization =
                new AuthenticationHeaderValue("Bearer", token);

            return true;
        }

        /// <summary>
        /// Example: "  Bearer abc.def\r\n" becomes "abc.def", while "Bearerabc" is kept whole
        /// because the prefix must be followed by whitespace. Null becomes an empty string.
        /// </summary>
        private static string NormalizarBearerToken(string token)
        {
            token = (token ?? string.Empty).Trim();
            if (token.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase) &&
                token.Length > "Bearer".Length &&
                char.IsWhiteSpace(token["Bearer".Length]))
                token = token.Substring("Bearer".Length);
            token = token.Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim(); // não usa Replace(" ", "")
            return token;
        }

        /// <summary>
        /// Checks run in order. A 401 or 403 gets a fixed message, and any other non-2xx status
        /// gets "HTTP code - reason" plus the body. A blank success body yields Ok with default
        /// Data; otherwise the body is deserialized into T. RawBody keeps the body in every case.
        /// </summary>
        private static async Task<ApiResult<T>> ProcessarRespostaAsync<T>(
            HttpResponseMessage response,
            string metodo,
            CancellationToken ct)
        {
            var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
                return ApiResult<T>.Fail(
                    "Sessão expirada ou token inválido. Faça login novamente.",
                    response.StatusCode,
                    body);

            if (response.StatusCode == HttpStatusCode.Forbidden)
                return ApiResult<T>.Fail(
                    "Usuário sem permissão para acessar este recurso.",
                    response.StatusCode,
                    body);

            if (!response.IsSuccessStatusCode)
                return ApiResult<T>.Fail(
                    $"HTTP {(int)response.StatusCode} - {response.ReasonPhrase}{(string.IsNullOrWhiteSpace(body) ? string.Empty : "\n" + body)}",
                    response.StatusCode,
                    body);

            if (string.IsNullOrWhiteSpace(body))
                return ApiResult<T>.Ok(default, response.StatusCode, body);

            try
            {
                var data = JsonSerializer.Deserialize<T>(body, ApiResult<T>.JsonOpts);
                return ApiResult<T>.Ok(data, response.StatusCode, body);
            }
            catch (Exception ex)
            {
                // A body that does not fit T turns a 2xx response into a failure, keeping the
                // status and the body for diagnosis.
                return ApiResult<T>.Fail(
                    "Erro ao desserializar " + metodo + ": " + ex.Message,
                    response.StatusCode,
                    body);
            }
        }

        /// <summary>
        /// No exception here carries an HTTP status, so every result has StatusCode 0. Any
        /// TaskCanceledException, whatever cancelled it, is reported with the timeout message.
        /// </summary>
        private static ApiResult<T> FalhaDeExcecao<T>(Exception ex)
        {
            if (ex is TaskCanceledException)
                return ApiResult<T>.Fail("Tempo limite excedido ao acessar a API.", default);

            if (ex is HttpRequestException)
                return ApiResult<T>.Fail("Erro de comunicação com a API: " + ex.Message, default);

            return ApiResult<T>.Fail("Erro inesperado ao acessar a API: " + ex.Message, default);
        }
        /// <summary>
        /// Relative paths lose their leading slashes so they resolve under the base path instead of
        /// replacing it: with a base ending in "/api/", both "/login" and "login" become
        /// ".../api/login". Absolute http(s) URLs pass through and bypass BaseAddress, and a blank
        /// path maps to the base itself.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return "";

            var p = path.Trim();

            if (p.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                p.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return p;

            return p.TrimStart('/');
        }
    }
}
