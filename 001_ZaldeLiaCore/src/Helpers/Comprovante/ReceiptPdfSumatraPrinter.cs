/*
 * Prints receipts by writing a rendered PDF to a temporary file, driving the SumatraPDF command
 * line against a named printer, and then deleting the file. PrintPdfWithSumatra is shared by both
 * entry points. It validates its inputs and tries a print without scaling first. If that attempt
 * throws for any reason, it retries once with shrink-to-fit. RunSumatra starts the process hidden,
 * waits up to the timeout, and turns a hang or a nonzero exit code into an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ZaldeLia.Core.Helpers.Comprovante
{
    public static class ReceiptPdfSumatraPrinter
    {
        public static void PrintReceiptAsPdfViaSumatraAndDelete(
            List<ReceiptLine> lines,
            ReceiptRenderOptions opt,
            string printerName,
            string sumatraExePath,
            string tempDir = @"C:\ZALDELIA\pedidos\temp",
            string filePrefix = "pedido",
            int copies = 1,
            int timeoutMs = 45000,
            bool throwIfSumatraExitCodeNotZero = true)
        {
            // Inputs are validated before anything touches disk, so an empty line list, a blank
            // printer or a missing executable creates no directory or temp file.
            if (lines == null || lines.Count == 0)
                throw new ArgumentException("Linhas vazias para gerar PDF.");

            if (string.IsNullOrWhiteSpace(printerName))
                throw new ArgumentException("Impressora inválida.");

            if (string.IsNullOrWhiteSpace(sumatraExePath) || !File.Exists(sumatraExePath))
                throw new FileNotFoundException("SumatraPDF.exe não encontrado.", sumatraExePath);

            opt ??= ReceiptRenderOptions.For58();
            // A copy count of zero or less becomes 1.
            copies = Math.Max(1, copies);

            Directory.CreateDirectory(tempDir);

            // A millisecond timestamp plus the width keeps file names apart between receipts,
            // giving names such as "pedido_<stamp>_58mm.pdf".
            string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            int widthMm = opt.LarguraRealMm ?? opt.LarguraMm;

            string pdfPath = Path.Combine(tempDir, $"{filePrefix}_{stamp}_{widthMm}mm.pdf");

            // Rendering goes through RenderPdfPreview, so printed receipts use the preview profile
            // and its 15% larger font, not SumatraProfile.
            try
            {
                // ✅ gera PDF exatamente no tamanho configurado (como antes)
                var pdfBytes = ReceiptPdfRenderer.RenderPdfPreview(lines, opt);
                File.WriteAllBytes(pdfPath, pdfBytes);

                PrintPdfWithSumatra(pdfPath, printerName, sumatraExePath, copies, timeoutMs, throwIfSumatraExitCodeNotZero);
            }
            finally
            {
                // Runs after both success and failure. A failed delete is swallowed, so it never
                // replaces the print result or the exception already in flight.
                try
                {
                    if (File.Exists(pdfPath))
                        File.Delete(pdfPath);
                }
                catch
                {
                    // best-effort: não derruba o pedido por falha de delete
                }
            }
        }

        /// <summary>
        /// Imprime um PDF já existente (ex.: enviado pelo software de terceiros) usando SumatraPDF.
        /// Usado para Pedido Direto.
        /// </summary>
        public static void PrintExistingPdfViaSumatra(
            string pdfPath,
            string printerName,
            string sumatraExePath,
            string documentName,
            int copies = 1,
            int timeoutMs = 45000)
        {
            // documentName é preservado por compatibilidade, mas o Sumatra não usa -name.
            PrintPdfWithSumatra(pdfPath, printerName, sumatraExePath, copies, timeoutMs, throwIfExitCodeNotZero: true);
        }

        public static void PrintPdfWithSumatra(
            string pdfPath,
            string printerName,
            string sumatraExePath,
            int copies = 1,
            int timeoutMs = 45000,
            bool throwIfExitCodeNotZero = true)
        {
            // Checked again here because this method is also public and can be called directly
            // with a caller-supplied path.
            if (!File.Exists(pdfPath))
                throw new FileNotFoundException("PDF não encontrado.", pdfPath);

            if (string.IsNullOrWhiteSpace(printerName))
                throw new ArgumentException("Impressora inválida.");

            if (string.IsNullOrWhiteSpace(sumatraExePath) || !File.Exists(sumatraExePath))
                throw new FileNotFoundException("SumatraPDF.exe não encontrado.", sumatraExePath);

            copies = Math.Max(1, copies);

            // ✅ 1) Tenta primeiro SEM escala (mais fiel ao tamanho esperado)
            // noscale + portrait: respeita o tamanho da página gerado pelo QuestPDF
            string printSettingsNoScale = $"copies={copies},noscale,portrait";
            // The printer name and path go through QuoteArg, which wraps each in quotes after
            // stripping any embedded double quotes.
            string argsNoScale =
                $"-print-to {QuoteArg(printerName)} -silent -exit-on-print -print-settings \"{printSettingsNoScale}\" {QuoteArg(pdfPath)}";

            // Any exception from the first attempt moves on to the shrink attempt, including a
            // timeout or a nonzero exit when throwing is enabled. With throwing disabled, a
            // nonzero exit counts as success and the method returns.
            try
            {
                RunSumatra(sumatraExePath, argsNoScale, timeoutMs, throwIfExitCodeNotZero);
                return;
            }
            catch
            {
                // Se falhar por algum motivo (driver/impressora antiga), tentamos fallback melhor-encaixe.
            }

            // ✅ 2) Fallback: shrink (encaixa automaticamente na página da impressora)
            string printSettingsShrink = $"copies={copies},shrink,portrait";
            string argsShrink =
                $"-print-to {QuoteArg(printerName)} -silent -exit-on-print -print-settings \"{printSettingsShrink}\" {QuoteArg(pdfPath)}";

            // Exceptions from this second attempt propagate to the caller.
            RunSumatra(sumatraExePath, argsShrink, timeoutMs, throwIfExitCodeNotZero);
        }

        // Aspas no valor permitiriam injetar argumentos extras na linha de comando.
        private static string QuoteArg(string value)
            => "\"" + (value ?? "").Replace("\"", "") + "\"";

        private static void RunSumatra(string sumatraExePath, string args, int timeoutMs, bool throwIfExitCodeNotZero)
        {
            var psi = new ProcessStartInfo
            {
                FileName = sumatraExePath,
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            // Process.Start can return null, which is reported as a failure to start.
            using var p = Process.Start(psi);
            if (p == null)
                throw new InvalidOperationException("Falha ao iniciar o SumatraPDF para impressão.");

            // On timeout the whole process tree is killed, and any kill error is ignored, before
            // the timeout is thrown.
            if (!p.WaitForExit(timeoutMs))
            {
                try { p.Kill(entireProcessTree: true); } catch { /* ignore */ }
                throw new TimeoutException("Timeout imprimindo PDF via SumatraPDF.");
            }

            // ExitCode is read only once the process is known to have exited.
            if (throwIfExitCodeNotZero && p.ExitCode != 0)
                throw new InvalidOperationException($"SumatraPDF retornou ExitCode={p.ExitCode} ao imprimir.");
        }
    }
}
