using System;
using System.Diagnostics;
using System.IO;

namespace ZaldeLia.Core.Helpers.Comprovante;

/// <summary>
/// Prints a finished PDF by launching Edge in kiosk-printing mode, which sends it to the Windows
/// default printer rather than printerName.
/// </summary>
public static class ReceiptEdgePrinter
{
    // Caminhos padrão do Edge (ajuste se sua máquina for diferente)
    private static readonly string[] _edgePaths =
    {
        @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe",
        @"C:\Program Files\Microsoft\Edge\Application\msedge.exe"
    };

    public static void PrintPdf(
        string pdfPath,
        string printerName,
        string documentName)
    {
        // documentName fica aqui como parâmetro para manter assinatura igual ao método antigo.
        // O Edge não expõe Job Name via modo --print-to, então não tem efeito sobre o título.

        if (!File.Exists(pdfPath))
            throw new FileNotFoundException("PDF não encontrado.", pdfPath);

        // Fixed install paths are tried first, then "where msedge"; a null result means neither
        // found Edge.
        var edgePath = EncontrarEdge();
        if (string.IsNullOrWhiteSpace(edgePath) || !File.Exists(edgePath))
            throw new FileNotFoundException("Microsoft Edge não encontrado em nenhum caminho padrão.");

        // Sem --print-to: o Edge imprime na impressora PADRÃO do Windows.
        // --kiosk-printing: imprime sem abrir diálogo modal.
        var psi = new ProcessStartInfo
        {
            FileName = edgePath,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        // Without this flag Edge would open a print dialog and block unattended printing.
        psi.ArgumentList.Add("--kiosk-printing");
        psi.ArgumentList.Add(pdfPath);

        // Process.Start returns null only when no new process was started.
        using var p = Process.Start(psi);
        if (p == null)
            throw new InvalidOperationException("Falha ao iniciar Microsoft Edge para impressão.");

        // Esperar muito tempo não é necessário; um teto de segurança evita travar automação se algo der errado.
        if (!p.WaitForExit(30000))
        {
            // After 30 seconds Edge is killed with its child processes so a hung browser cannot
            // stall the caller; failures to kill are swallowed and the method returns normally.
            try { p.Kill(entireProcessTree: true); }
            catch { /* ignore */ }
        }
    }

    /// <summary>
    /// Returns the first existing path, or null; any failure running "where" is swallowed.
    /// </summary>
    private static string? EncontrarEdge()
    {
        foreach (var candidate in _edgePaths)
        {
            if (File.Exists(candidate))
                return candidate;
        }

        // Se não achar em caminhos padrão, tenta localizar via where msedge (opcional)
        try
        {
            var psi = new ProcessStartInfo
            {
                FileName = "where",
                Arguments = "msedge",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };

            using var p = Process.Start(psi);
            if (p != null)
            {
                // Only the first line of "where" output is used, since it can list several
                // matches.
                var path = p.StandardOutput.ReadLine()?.Trim();
                // Bounded wait so a stuck lookup cannot block printing for long.
                p.WaitForExit(3000);

                if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
                    return path;
            }
        }
        catch
        {
            // ignora, cai no null
        }

        return null;
    }
}
