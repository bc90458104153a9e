/*
 * Validates print requests for an order and passes them, with paper widths normalized, to
 * ImpressaoModeloTemplate for either a printer or a PDF file. The nominal roll width is forced to
 * 58 or 80, while the optional real width is either dropped or clamped. Printer readiness comes
 * from a WMI query, files open through the shell, and both swallow every exception.
 */
using ZaldeLia.Core.DTOs;
using System;
using System.Diagnostics;
using System.Management;

namespace ZaldeLia.Core.Helpers
{
    public static class ImpressaoHelper
    {
        public static void ImprimirComTemplate(PedidoJsonDTO pedido, string templateDeltaJson, string impressora, string nomeEmpresa = null, string enderecoEmpresa = null, int? larguraBobinaMm = null, int? larguraRealMm = null, int? numeroVia = null, string documentName = null, string numeroComanda = null)
        {
            if (pedido == null) throw new ArgumentNullException(nameof(pedido));
            if (string.IsNullOrWhiteSpace(templateDeltaJson)) throw new ArgumentException("Template Delta inválido.", nameof(templateDeltaJson));
            if (string.IsNullOrWhiteSpace(impressora)) throw new ArgumentException("Impressora inválida.", nameof(impressora));

            // Both widths are normalized before delegating, so the template code only sees 58 or
            // 80 as nominal width and null or 40 to 120 as real width.
            var realMm = NormalizeNullableMm(larguraRealMm);
            var nomMm = NormalizeNominalMm(larguraBobinaMm);

            ImpressaoModeloTemplate.Imprimir(pedido, templateDeltaJson, impressora, nomeEmpresa, enderecoEmpresa, nomMm, realMm, numeroVia, documentName, numeroComanda);
        }

        public static void ImprimirComoPdfComTemplate(PedidoJsonDTO pedido, string templateDeltaJson, string caminhoPdf, string nomeEmpresa = null, string enderecoEmpresa = null, int? larguraBobinaMm = 58, int? larguraRealMm = null, int? numeroVia = null, string numeroComanda = null, bool abrirAoFinal = true)
        {
            if (pedido == null) throw new ArgumentNullException(nameof(pedido));
            if (string.IsNullOrWhiteSpace(templateDeltaJson)) throw new ArgumentException("Template Delta inválido.", nameof(templateDeltaJson));
            if (string.IsNullOrWhiteSpace(caminhoPdf)) throw new ArgumentException("Caminho PDF inválido.", nameof(caminhoPdf));

            var realMm = NormalizeNullableMm(larguraRealMm);
            var nomMm = NormalizeNominalMm(larguraBobinaMm);

            ImpressaoModeloTemplate.ImprimirComoPdf(pedido, templateDeltaJson, caminhoPdf, nomeEmpresa, enderecoEmpresa, nomMm, realMm, numeroVia, numeroComanda, abrirAoFinal);
        }

        public static int NormalizeNominalMm(int? mm)
        {
            // Only an exact 80 is kept; null and every other value, such as 57 or 100, fall back
            // to 58.
            return mm == 80 ? 80 : 58;
        }

        public static int? NormalizeNullableMm(int? mm)
        {
            if (!mm.HasValue) return null;
            // Zero or negative means no real width; other values are clamped, so 30 becomes 40,
            // 150 becomes 120 and 72 stays 72.
            if (mm.Value <= 0) return null;
            return Math.Clamp(mm.Value, 40, 120);
        }

        public static bool ImpressoraPronta(string nomeImpressora)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(nomeImpressora)) return false;

                // Backslashes and single quotes are escaped so the name stays inside the WQL
                // string literal.
                using var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer WHERE Name = '" + nomeImpressora.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
                foreach (ManagementObject p in searcher.Get())
                {
                    bool workOffline = (bool)p["WorkOffline"];
                    int status = Convert.ToInt32(p["PrinterStatus"]);
                    if (!workOffline)
                    {
                        // Any matching printer that is online with status 3 or 4 counts as ready.
                        // No match, a failed query or a missing property ends at false.
                        if (status == 3 || status == 4) return true;
                    }
                }
            }
            catch { }

            return false;
        }

        public static void AbrirArquivo(string caminho)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(caminho)) return;
                // UseShellExecute lets the system open the file with its associated program; any
                // failure is ignored.
                Process.Start(new ProcessStartInfo
                {
                    FileName = caminho,
                    UseShellExecute = true
                });
            }
            catch { }
        }
    }
}
