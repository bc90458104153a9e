/*
 * Appends one text block per error to a daily file in a fixed directory. Each block holds the
 * time, the context (or "N/A"), the message and, for an exception, its message and stack trace
 * followed by those of each inner exception. Any failure, from creating the directory to writing
 * the file, is caught and discarded, so callers never see an exception from logging.
 */
using System;
using System.IO;
using System.Text;

namespace ZaldeLia.Gerenciador.Helpers
{
    /// <summary>
    /// Helper simples de log de erro para o projeto Gerenciador.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Serializes appends from threads of this process only; the text is built outside the
        /// lock.
        /// </summary>
        private static readonly object _lock = new();
        private static readonly string _logDir = @"C:\ZALDELIA\Log";

        public static void RegistrarErro(string mensagem, Exception? ex = null, string? contextoExtra = null)
        {
            try
            {
                if (!Directory.Exists(_logDir))
                    Directory.CreateDirectory(_logDir);

                // The file name uses the local date, so entries start a new file after local
                // midnight. DateTime.Now is read again for the timestamp, so a block written right
                // at midnight can carry the next day's time in the previous day's file.
                string nomeArquivo = $"erro_{DateTime.Now:yyyyMMdd}.log";
                string caminho = Path.Combine(_logDir, nomeArquivo);

                var sb = new StringBuilder();
                sb.AppendLine("========================================");
                sb.AppendLine($"Timestamp  : {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                sb.AppendLine($"Contexto   : {contextoExtra ?? "N/A"}");
                sb.AppendLine($"Mensagem   : {mensagem}");

                if (ex is not null)
                {
                    sb.AppendLine($"Exceção    : {ex.Message}");
                    sb.AppendLine($"StackTrace : {ex.StackTrace}");

                    for (var inner = ex.InnerException; inner is not null; inner = inner.InnerException)
                    {
                        sb.AppendLine("--- Inner Exception ---");
                        sb.AppendLine($"Mensagem    : {inner.Message}");
                        sb.AppendLine($"StackTrace  : {inner.StackTrace}");
                    }
                }

                sb.AppendLine();

                lock (_lock)
                {
                    File.AppendAllText(caminho, sb.ToString());
                }
            }
            catch
            {
            }
        }
    }
}
