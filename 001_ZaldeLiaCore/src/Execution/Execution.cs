/*
 * Runs asynchronous database calls under a per-attempt timeout with optional retries. DbExec keeps
 * process-wide options set through Configure. RunAsync gives each attempt a fresh token, passes it
 * to the caller's delegate, and loops until success or until the retries run out. The extension
 * methods send common EF Core terminal queries through RunAsync.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace ZaldeLia.Core.Execution
{
    public sealed class DbExecutionOptions
    {
        public int DefaultQueryTimeoutSeconds { get; set; } = 12; // padrão seguro
        public int RetryCount { get; set; } = 0;                  // sem retry por padrão
        public int RetryDelayMs { get; set; } = 250;               // atraso entre tentativas
    }

    public static class DbExec
    {
        /// <summary>
        /// Static, so one Configure call changes the behaviour for every caller; null falls back to
        /// the defaults.
        /// </summary>
        private static DbExecutionOptions _opts = new();

        public static void Configure(DbExecutionOptions opts) => _opts = opts ?? new DbExecutionOptions();

        public static async Task<T> RunAsync<T>(
            Func<CancellationToken, Task<T>> action,
            int? timeoutSeconds = null)
        {
            var secs = timeoutSeconds ?? _opts.DefaultQueryTimeoutSeconds;
            // Negative settings are clamped to zero; with the defaults that means a single
            // 12-second attempt and no retry.
            var retries = Math.Max(0, _opts.RetryCount);
            var delay = Math.Max(0, _opts.RetryDelayMs);

            var attempt = 0;
            while (true)
            {
                // A new source per attempt, so a timeout that fired earlier cannot cancel the
                // retry.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(secs));
                // Cancellation, whether from this attempt's timeout or from elsewhere, and
                // TimeoutException are retried while attempts remain; on the last attempt both
                // reach the caller. Any other exception propagates at once.
                try
                {
                    return await action(cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    // Timeout “lógico”
                    if (attempt >= retries) throw;
                }
                catch (TimeoutException) when (attempt < retries)
                {
                    // nada aqui; cai no delay abaixo
                }
                catch (OperationCanceledException)
                {
                    // cancelamento externo
                    if (attempt >= retries) throw;
                }

                // retry com backoff simples
                if (delay > 0) await Task.Delay(delay).ConfigureAwait(false);
                // With RetryCount 2 the delegate runs up to 3 times, with a fixed delay between
                // tries.
                attempt++;
            }
        }
    }

    // Helpers de conveniência
    public static class EfQueryableExtensions
    {
        /// <summary>
        /// Each helper wraps the query in a lambda, so on a retry the query runs again from scratch
        /// with the new attempt's token.
        /// </summary>
        public static Task<List<T>> ToListAsyncDb<T>(this IQueryable<T> q, int? timeoutSeconds = null)
            => DbExec.RunAsync(ct => q.ToListAsync(ct), timeoutSeconds);

        public static Task<T?> FirstOrDefaultAsyncDb<T>(this IQueryable<T> q, int? timeoutSeconds = null) where T : class
            => DbExec.RunAsync(ct => q.FirstOrDefaultAsync(ct), timeoutSeconds);

        public static Task<bool> AnyAsyncDb<T>(this IQueryable<T> q, int? timeoutSeconds = null)
            => DbExec.RunAsync(ct => q.AnyAsync(ct), timeoutSeconds);

        public static Task<int> CountAsyncDb<T>(this IQueryable<T> q, int? timeoutSeconds = null)
            => DbExec.RunAsync(ct => q.CountAsync(ct), timeoutSeconds);

        public static Task<T?> SingleOrDefaultAsyncDb<T>(this IQueryable<T> q, int? timeoutSeconds = null)
            => DbExec.RunAsync(ct => q.SingleOrDefaultAsync(ct), timeoutSeconds);
    }
}
