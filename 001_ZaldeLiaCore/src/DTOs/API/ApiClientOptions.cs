namespace ZaldeLia.Core.DTOs.API
{
    public sealed class ApiClientOptions
    {
        /// <summary>
        /// Init-only, so these settings cannot change after the options object is built.
        /// </summary>
        public string BaseUrl { get; init; } = "";   // ex: http://localhost:5206
        public int TimeoutSeconds { get; init; } = 30;

        // Só para DEV (evitar TLS/certificado bloquear em ambiente local)
        public bool IgnoreServerCertificate { get; init; } = false;

        // Chave da automação (header X-ZaldeLia-Automation-Key); vazia = só o token do usuário
        public string AutomationKey { get; init; } = "";
    }
}
