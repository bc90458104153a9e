/*
 * Appends error entries to a per-day text file under a fixed directory, one block per call holding
 * a timestamp, context, the message and the exception with each inner exception's message and
 * stack trace. The block is built in full before a process-wide lock guards the append, so
 * concurrent calls in this process do not interleave entries. Any failure, including directory
 * creation, is swallowed so logging never throws to the caller.
 */
using System;
using System.IO;
using System.Text;

namespace ZaldeLia.Gerenciador.Helpers
{
    public static class LogHelper
    {
        private static readonly object _lock = new object();
        private static readonly string _logDir = @"C:\ZALDELIA\Log";

        public static void RegistrarErro(string mensagem, Exception? ex = null, string? contextoExtra = null)
        {
            try
            {
                if (!Directory.Exists(_logDir)) Directory.CreateDirectory(_logDir);
                // The file date and the timestamp inside read DateTime.Now separately, so an entry
                // written at midnight can land in a file named for the other day.
                string nomeArquivo = $"erro_{DateTime.Now:yyyyMMdd}.log";
                string caminho = Path.Combine(_logDir, nomeArquivo);

                var builder = new StringBuilder();
                builder.AppendLine("========================================");
                builder.AppendLine($"Timestamp  : {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                builder.AppendLine($"Contexto   : {contextoExtra ?? "N/A"}");
                builder.AppendLine($"Mensagem   : {mensagem}");
                if (ex != null)
                {
                    builder.AppendLine($"Exceção    : {ex.Message}");
                    builder.AppendLine($"StackTrace : {ex.StackTrace}");
                    for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                    {
                        builder.AppendLine("--- Inner Exception ---");
                        builder.AppendLine($"Mensagem    : {inner.Message}");
                        builder.AppendLine($"StackTrace  : {inner.StackTrace}");
                    }
                }
                builder.AppendLine();

                lock (_lock) { File.AppendAllText(caminho, builder.ToString()); }
            }
            catch { /* Falha no log não deve parar o app */ }
        }
    }
}
