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
    }
}
